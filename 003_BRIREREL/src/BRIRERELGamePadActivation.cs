/*
 * Sends one signed activation request per gamepad module and reports which ones the service
 * accepted. Each request is a BRIRERELHttpService tagged with the module's serial number. That tag
 * comes back in the completion callback, so replies from several modules running at once stay
 * apart. Pending services live in one list until they complete or Destroy drops them all.
 */
using System;
using System.Collections.Generic;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using Newtonsoft.Json.Linq;
using ValnoRex;

namespace BRIREREL
{
    /// <summary>
    /// Asks the activation service to activate gamepad modules. OnHttpResponse reports a module the service
    /// accepted (status 200), with the time the activation was asked for in UTC seconds; a refusal or a failed
    /// request reports nothing.
    /// </summary>
    public class BRIRERELGamePadActivation
    {
        public event Action<string, int> OnHttpResponse;

        /// <summary>
        /// Holds each request that is still running so it stays referenced and can be cancelled; a
        /// finished request removes itself here.
        /// </summary>
        private readonly List<BRIRERELHttpService> mHttpServices = new List<BRIRERELHttpService>();

        public void AddActivationModule(string serialNumber, string firmwareVersion, ulong time)
        {
            BRIRERELGamePadActivationRequestInfo info = new BRIRERELGamePadActivationRequestInfo(serialNumber, firmwareVersion, time);
            global::Base.AppService.AccountManager account = global::Base.AppService.AccountManager.Instance;
            // User identity is added only for a logged-in account; otherwise the request goes out
            // without it.
            if (account.CheckIsLogin())
            {
                info.SetUserInfo(account.SignProfileModel.user_id, account.SignProfileModel.token, account.SignProfileModel.email);
            }
            // A false result from Sign only logs a warning, and the request is still sent
            // unsigned.
            if (!info.Sign(BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.ActivateSecurity)))
            {
                Debuger.Warning("log_ver1.0", "GamePadActivation: no activation key, the request goes unsigned");
            }

            BRIRERELHttpService service = new BRIRERELHttpService(BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.GamePadActivation, global::Base.AppService.NetworkConst.isDebug));
            service.SendParams = info.GetActivationParams();
            service.Tag = serialNumber;
            service.ContentType = "application/x-www-form-urlencoded";
            service.Method = "POST";
            service.OnHttpCompleted += (completed, error, message) =>
            {
                // The requested time goes through an int cast before it reaches OnHttpResponse.
                OnHttpServiceCompleted(completed, error, message, (int)time);
            };
            service.Start();
            mHttpServices.Add(service);
        }

        /// <summary>
        /// Cancels every pending request; because a destroyed service reports nothing, no
        /// OnHttpResponse follows for those modules.
        /// </summary>
        public void Destroy()
        {
            foreach (BRIRERELHttpService service in mHttpServices)
            {
                service.Destroy();
            }
            mHttpServices.Clear();
        }

        private void OnHttpServiceCompleted(BRIRERELHttpService service, BRIRERELHttpError error, string message, int activateTime)
        {
            // Each service is used once, so it is released and unlisted before its result is
            // looked at.
            service.Destroy();
            mHttpServices.Remove(service);
            Debuger.Log("log_ver1.0", "GamePadActivation: SN = " + service.Tag + " Error: " + error + " Response: " + message);
            if (error != BRIRERELHttpError.None || string.IsNullOrEmpty(message))
            {
                return;
            }
            try
            {
                // A body that is not JSON, or whose status can't be read as an int, throws and
                // lands in the catch, which is treated the same as a refusal.
                if ((int)JObject.Parse(message)["status"] != 200)
                {
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }
            if (OnHttpResponse != null)
            {
                OnHttpResponse(service.Tag, activateTime);
            }
        }
    }
}
