/*
 * Shows gamepad activation state and battery on a tool panel and offers two actions. Key listeners
 * registered in Awake refresh the serial/time/activation line and the battery label, and keep the
 * last reported serial in mSN. Deactivation writes that serial back with the activation cleared.
 * The server test registers a random serial with the activation controller and waits for
 * OnHttpResopnse to report an activation time for that same serial. Two helpers convert between
 * the local clock and seconds since 1970 UTC.
 */
using BRIREREL;
using BRIREREL.Foundations;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
namespace Module.InnerTools.View
{
    public class ViewGamePad : UITool
    {
        private Text mText1;
        private Text mText2;
        /// <summary>
        /// Raw serial from the last activation push, possibly null or empty; the deactivate button
        /// does nothing until a non-empty one arrives.
        /// </summary>
        private string mSN;
        private string mTestSN;
        private string mLocalTime;
        public Text mGamePadBattery;
        public override string GetName()
        {
            return "手柄";
        }
        private void Awake()
        {
            mText1 = transform.Find("Viewport/Content/CameraModeNode/Text").GetComponent<Text>();
            mText1.text = "SN: N/A     Time: N/A     Activate: N/A";

            mText2 = transform.Find("Viewport/Content/GamePadTestNode/Text").GetComponent<Text>();
            mText2.text = "";

            BRIRERELServiceManager service = Singleton<BRIRERELServiceManager>.Instance;
            service.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadActivationSettings, this, (result) =>
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGamePadActivationSettingsParamValue data = result.Value as BRIRERELGamePadActivationSettingsParamValue;
                        string timeStr = "";
                        // An activation time of 0 means none is recorded, so it is shown as N/A
                        // rather than as the 1970 epoch.
                        if (data.ActivateTime == 0)
                        {
                            timeStr = "N/A";
                        }
                        else
                        {
                            timeStr = GetDateFromUTCTime((ulong)data.ActivateTime);
                        }
                        string sn = data.SerialNumber;
                        if (string.IsNullOrEmpty(sn))
                        {
                            sn = "N/A";
                        }

                        string active = "No";
                        if (data.IsActivated)
                        {
                            active = "Yes";
                        }
                        mText1.text = string.Format("SN: {0}     Time: {1}     Activate: {2}", sn, timeStr, active);
                        mSN = data.SerialNumber;
                    }
                }, true);

            service.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, this, obj =>
            {
                if (obj.Succeeded)
                {
                    // mGamePadBattery is public and is not looked up in Awake, so it has to be
                    // assigned in the inspector.
                    mGamePadBattery.text = string.Format("{0}%", obj.Value.LongValue);
                }
            }, true);

            BRIRERELActivationController controller = BRIRERELControllerManager.Instance().GetActivationController();
            controller.GetGamePadActivation().OnHttpResponse += OnHttpResopnse;
        }

        private void OnDestroy()
        {
            BRIRERELServiceManager service = Singleton<BRIRERELServiceManager>.Instance;
            service.Command.StopListening(this);
        }

        public void OnDeactivateButtonClicked()
        {
            if (string.IsNullOrEmpty(mSN))
            {
                return;
            }
            BRIRERELServiceManager service = Singleton<BRIRERELServiceManager>.Instance;
            BRIRERELGamePadActivationSettingsParamValue value = new BRIRERELGamePadActivationSettingsParamValue();
            // The write reuses the stored serial with the time zeroed and the activated flag
            // cleared; the outcome is only logged, and the label changes only when a new
            // activation push arrives.
            value.ActivateTime = 0;
            value.IsActivated = false;
            value.SerialNumber = mSN;
            service.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterGamePadActivationSettings, value, obj =>
            {
                if (obj.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "GamePad: Deactivation Succeeded");
                }
                else
                {
                    Debuger.Log("log_ver1.0", "GamePad: Deactivation Failed");
                }
            });
        }

        public void OnServerTestButtonClicked()
        {
            BRIRERELActivationController controller = BRIRERELControllerManager.Instance().GetActivationController();
            // GUID "N" format is 32 hex digits without hyphens, so the test serial is the first 14
            // of them, different on each click.
            mTestSN = Guid.NewGuid().ToString("N").Substring(0, 14);
            ulong localTime = UTCTimeFrom1970InSeconds();
            mLocalTime = GetDateFromUTCTime(localTime);
            // The activation time stays N/A until OnHttpResopnse reports one for this serial.
            mText2.text = string.Format("SN: {0}     LocalTime: {1}     ActivateTime: {2}",
                mTestSN, mLocalTime, "N/A");

            controller.GetGamePadActivation().AddActivationModule(mTestSN, "00.00.07.29", UTCTimeFrom1970InSeconds());
        }

        private void OnHttpResopnse(string sn, int activatetime)
        {
            // Responses for other serials are ignored, so once mTestSN is replaced by a new click,
            // replies to earlier test requests no longer update the line.
            if (mTestSN == sn)
            {
                mText2.text = string.Format("SN: {0}     LocalTime: {1}     ActivateTime: {2}",
                mTestSN, mLocalTime, GetDateFromUTCTime((ulong)activatetime));
            }
        }

        private static ulong UTCTimeFrom1970InSeconds()
        {
            DateTime start = new DateTime(1970, 1, 1);
            DateTime now = DateTime.Now;

            TimeSpan span = TimeZone.CurrentTimeZone.GetUtcOffset(now);
            // Local now minus the zone's offset is UTC; with an offset of +8 hours, a local 10:00
            // becomes 02:00 UTC before the epoch is subtracted, and the cast drops the fractional
            // second.
            return (ulong)(now - start - span).TotalSeconds;
        }

        private string GetDateFromUTCTime(ulong time)
        {
            DateTime date = DateTime.MinValue;

            DateTime start = new DateTime(1970, 1, 1);
            // The epoch is converted to local time first, so adding the seconds yields a local
            // date; fields are not zero-padded, so a minute of 7 prints as 7, not 07.
            date = TimeZone.CurrentTimeZone.ToLocalTime(start).AddSeconds(time);

            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
        }
    }
}
