/*
 * Wraps one shared BRIRERELAnalytics instance behind static calls that log every event through
 * Debuger and forward it only when the instance exists. Start builds the instance once and starts
 * it. It keeps the instance's language, country code and upload state in step by subscribing to
 * change events and applying the current values at once; End unsubscribes and stops it. Most
 * forwarded events carry a robot-connected attribute taken from a cached flag, which
 * SetRobotConnectedFlag and GetRobotConnectedFlag keep in step with a player preference. Page
 * tracking reuses the timed-event calls, with the page name as the event id.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using BRIRERELProtocol;
using System.Collections.Generic;
using UnityEngine;

namespace Base.Analytic
{
	public static class AnalyticTool
	{
		/// <summary>
		/// Analytics app ID handed to the BRIRERELAnalytics constructor together with the encode
		/// key.
		/// </summary>
		private const string kRoboMasterAnalyticsID = "8773432";
		/// <summary>
		/// Null until the first Start; every forwarding method checks it, so calls made before
		/// Start are only logged.
		/// </summary>
		private static BRIRERELAnalytics sAnalytics = null;
		public static void Start()
		{
			// The instance and its key are created only on the first Start; later calls reuse it
			// and just start it again.
			if (sAnalytics == null) {
				string key = BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIRERELAnalyticsEncodeKey);
				sAnalytics = new BRIRERELAnalytics(kRoboMasterAnalyticsID, key);
			}
			sAnalytics.Start();
			// The handler is subscribed and then called once, so the current language is applied
			// without waiting for a change.
			Languages.mListener += OnLanguageChanged;
			OnLanguageChanged();
			BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnNetworkConnectionChagned;
			// If the internet is already reachable, uploading starts now; otherwise it waits for
			// the reachability event.
			if (BRIRERELNetworkManager.DefaultManager().InternetReachable) {
				OnNetworkConnectionChagned(true);
			}
			BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged += OnCountryCodeChanged;
			string countryCode = BRIRERELCountryCodeManager.defaultManager().CountryCode;
			// A null or empty code is not applied; the country code event sets it later.
			if (!string.IsNullOrEmpty(countryCode)) {
				OnCountryCodeChanged(countryCode);
			}
			// Loads the stored flag before any event is sent, so the first events already carry
			// the value saved by an earlier run.
			GetRobotConnectedFlag();
			Debuger.Log("log_ver1.0", new string[] { "Analytic Started!" });
		}
		public static void End()
		{
			// If Start never ran there is nothing to unhook, and only the log line is written.
			if (sAnalytics != null) {
				Languages.mListener -= OnLanguageChanged;
				BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged -= OnCountryCodeChanged;
				BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnNetworkConnectionChagned;
				sAnalytics.Stop();
			}
			Debuger.Log("log_ver1.0", new string[] { "Analytic End!" });
		}
		public static void Event(string eventId)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic Event : [" + eventId + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// Attributes are string to string, so the flag goes out as "1" when connected and
				// "0" otherwise.
				dictionary["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.Event(eventId, dictionary);
			}
		}
		public static void Event(string eventId, string label)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic Event : [" + eventId + "]\t[" + label + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("label", label);
				dictionary["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.Event(eventId, dictionary);
			}
		}
		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			string text = "Analytic Event : [" + eventId + "]\t";
			// A null attributes dictionary throws here, before anything is forwarded. For eventId
			// "A" and {"k":"v"} the log text becomes "Analytic Event : [A]\t\tk[v]".
			foreach (KeyValuePair<string, string> current in attributes) {
				text = text + "\t" + current.Key + "[" + current.Value + "]";
			}
			Debuger.Log("log_ver1.0", new string[] { text });
			if (sAnalytics != null) {
				// Adds the flag key to the caller's own dictionary, so the caller sees it after
				// the call and a reused dictionary keeps it.
				attributes["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.Event(eventId, attributes);
			}
		}
		public static void EventBegin(string eventId)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic EventBegin : [" + eventId + "]" });
			if (sAnalytics != null) {
				sAnalytics.EventBegin(eventId);
			}
		}
		public static void EventEnd(string eventId)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic EventEnd : [" + eventId + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.EventEnd(eventId, dictionary);
			}
		}
		public static void EventBegin(string eventId, string label)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic EventBegin : [" + eventId + "]\t[" + label + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("label", label);
				sAnalytics.EventBegin(eventId);
			}
		}
		public static void EventEnd(string eventId, string label)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic EventEnd : [" + eventId + "]\t[" + label + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("label", label);
				dictionary["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.EventEnd(eventId, dictionary);
			}
		}
		public static void EventBegin(string eventId, Dictionary<string, string> attributes)
		{
			string text = "Analytic EventBegin : [" + eventId + "]\t";
			foreach (KeyValuePair<string, string> current in attributes) {
				// The begin and end logs use a different layout from Event: for {"k":"v"} they
				// append "[k:v]".
				text = text + "[" + current.Key + ":" + current.Value + "]";
			}
			Debuger.Log("log_ver1.0", new string[] { text });
			if (sAnalytics != null) {
				sAnalytics.EventBegin(eventId);
			}
		}
		public static void EventEnd(string eventId, Dictionary<string, string> attributes)
		{
			string text = "Analytic EventEnd : [" + eventId + "]\t";
			foreach (KeyValuePair<string, string> current in attributes) {
				text = text + "[" + current.Key + ":" + current.Value + "]";
			}
			Debuger.Log("log_ver1.0", new string[] { text });
			if (sAnalytics != null) {
				// As in Event, the flag is written into the caller's dictionary.
				attributes["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.EventEnd(eventId, attributes);
			}
		}
		public static void PageBegin(string page)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic PageBegin : [" + page + "]" });
			if (sAnalytics != null) {
				// A page is tracked as a timed event named after the page, and PageEnd closes it
				// with the flag attached.
				sAnalytics.EventBegin(page);
			}
		}
		public static void PageEnd(string page)
		{
			Debuger.Log("log_ver1.0", new string[] { "Analytic PageEnd : [" + page + "]" });
			if (sAnalytics != null) {
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary["__RobotConnectedFlag__"] = ((!RobotConnectedFlag) ? 0 : 1).ToString();
				sAnalytics.EventEnd(page, dictionary);
			}
		}
		/// <summary>
		/// These three handlers use sAnalytics without a check; only Start subscribes them, and it
		/// does so after the instance exists.
		/// </summary>
		private static void OnCountryCodeChanged(string cc)
		{
			sAnalytics.SetCountryCode(cc);
		}
		private static void OnLanguageChanged()
		{
			// Sends the language enum's member name as text.
			sAnalytics.SetLanguage(Languages.CurrentLanguageType.ToString());
		}
		private static void OnNetworkConnectionChagned(bool connected)
		{
			// Uploading follows reachability: true starts it and false stops it.
			if (connected) {
				sAnalytics.StartUpload();
			} else {
				sAnalytics.StopUpload();
			}
		}
		private static string RobotConnectedFlagKey = "RobotConnectedFlagKey";
		/// <summary>
		/// A cached copy of the preference that every event reads; it is public, so other code can
		/// change it without touching the stored value.
		/// </summary>
		public static bool RobotConnectedFlag = false;
		public static void SetRobotConnectedFlag()
		{
			// Stores 1 so later launches read true through GetRobotConnectedFlag; nothing in this
			// class stores any other value.
			BRIRERELPlayerPrefs.SetInt(RobotConnectedFlagKey, 1);
			RobotConnectedFlag = true;
		}
		public static bool GetRobotConnectedFlag()
		{
			// Any stored value other than exactly 1 reads as false.
			RobotConnectedFlag = (BRIRERELPlayerPrefs.GetInt(RobotConnectedFlagKey) == 1);
			return RobotConnectedFlag;
		}
		public static string GetRobotProductType()
		{
			// Returns the product type's enum member name.
			return ProductIdentifyManager.defaultManager().ProductType.ToString();
		}
	}

}
