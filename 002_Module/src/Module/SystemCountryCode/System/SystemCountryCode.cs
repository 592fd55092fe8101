/*
 * Sends the current country code, with a 5G support flag, to the device through the AirLink
 * country code key. This happens when the code changes and when the AirLink connection state is
 * reported. start subscribes to the country code event and listens on the connection key; stop
 * removes both.
 */
using LOGIC;
using BRIREREL;
using COMMON;
using Base.CONTROL;
using BRIREREL.Base.Service;
using UnityEngine;
using UnityEngine.Networking;
using BRIREREL.Foundations;

namespace Module.SystemCountryCode.System
{
    public class SystemCountryCode : ISystem
    {
        IControl mControl = ControllerFactory.GetControl(ConnectMode.Real);

        private bool mConnected = false;


        public void start()
        {
            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged += OnCountryCodeChanged;
            // Each successful report updates mConnected and then resends the current code, so a
            // new connection gets it at once; a failed report marks the link as down.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELAirLinkConnection, this, (obj) =>
            {
                if (obj.Succeeded)
                {
                    mConnected = obj.Value.BoolValue;
                    OnCountryCodeChanged(BRIRERELCountryCodeManager.defaultManager().CountryCode);
                }
                else
                {
                    mConnected = false;
                }
            }, true);
        }

        public void stop()
        {
            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged -= OnCountryCodeChanged;
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        public void update()
        {

        }

        void OnCountryCodeChanged(string countryCode)
        {
            // Nothing is sent for an empty code, while disconnected, or when the stored switch is
            // 0; the switch defaults to 1, so an unset preference allows sending.
            if (string.IsNullOrEmpty(countryCode)) 
            {
                return;
            }
            if(mConnected == false)
            {
                return;
            }
            if (BRIRERELPlayerPrefs.GetInt("WiFiCountryCodeSwitch", 1) == 0)
            {
                return;
            }
            BRIRERELCountryCodeParamValue countryCodeParam = new BRIRERELCountryCodeParamValue();
            countryCodeParam.countryCode = countryCode;
            // On Android the native controller reports 5G support; every other platform is sent
            // true.
            if (Application.platform == RuntimePlatform.Android)
            {
                countryCodeParam.isSupport5G = BRIRERELControllerManager.Instance().GetNativeController().GetIsMobileSupport5G();
            }
            else
            {
                countryCodeParam.isSupport5G = true;
            }

            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELAirLinkCountryCode, countryCodeParam);
        }
    }
}
