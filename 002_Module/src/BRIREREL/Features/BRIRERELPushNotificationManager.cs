/*
 * Tracks login, logout and country-code changes for push notifications. Awake subscribes to the
 * country-code event and the login and logout events, then runs UpdatePushParams once, and
 * OnDestroy removes the same three handlers. At present each handler only records the session
 * token or logs the current user, country and language.
 */
using BRIREREL.Base.Service;
using COMMON;
using BRIREREL.Foundations;
using UnityEngine;

namespace BRIREREL.Features
{

    public class BRIRERELPushNotificationManager : MonoBehaviour
    {
        private string mCurrentToken;

        /// <summary>
        /// Registration happens here and is paired with unregistration in OnDestroy, so a destroyed
        /// instance is not called afterwards.
        /// </summary>
        void Awake()
        {
            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged += OnCountryCodeChanged;
            EventMachine.Register(CommonEventID.Event_Logic_LoginSucess, OnUserLogin);
            EventMachine.Register(CommonEventID.Event_Logic_Logout, OnUserLogout);

            UpdatePushParams();
        }

        void OnDestroy()
        {
            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged -= OnCountryCodeChanged;
            EventMachine.Unregister(CommonEventID.Event_Logic_LoginSucess, OnUserLogin);
            EventMachine.Unregister(CommonEventID.Event_Logic_Logout, OnUserLogout);
        }

        void OnCountryCodeChanged(string cc)
        {
            this.UpdatePushParams();
        }

        void OnUserLogin(params object[] args)
        {
            // The token is stored so that OnUserLogout can tell whether a logged-in session was
            // seen.
            this.mCurrentToken = Singleton<global::Base.AppService.AccountManager>.Instance.SignProfileModel.token;
            if (string.IsNullOrEmpty(this.mCurrentToken) == false)
            {
                Debuger.Log("log_ver1.0","[DPush] Set User Login, UserID = " + Singleton<global::Base.AppService.AccountManager>.Instance.SignProfileModel.user_id);
            }
        }

        void OnUserLogout(params object[] args)
        {
            // mCurrentToken is not cleared here, so a later logout still logs as long as the
            // earlier token was non-empty.
            if (string.IsNullOrEmpty(this.mCurrentToken) == false)
            {
                Debuger.Log("log_ver1.0","[DPush] Set User Logout");
            }
        }

        void UpdatePushParams()
        {
            string userID = Singleton<global::Base.AppService.AccountManager>.Instance.SignProfileModel.token;
            string country = BRIRERELCountryCodeManager.defaultManager().CountryCode;

            // Nothing is logged until a country code is known.
            if (string.IsNullOrEmpty(country))
            {
                return;
            }

            string language = Application.systemLanguage.ToString();

            // The language is the Unity SystemLanguage enum name, such as "English".
            Debug.LogFormat("[DPush] Set Params, Language = {0}, Country = {1}, UserID = {2}", language, country, Singleton<global::Base.AppService.AccountManager>.Instance.SignProfileModel.user_id);
        }
    }
}
