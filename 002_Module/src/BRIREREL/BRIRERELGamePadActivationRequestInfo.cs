/*
 * Builds and signs a game pad activation request. The three-argument constructor fills the
 * timestamp, platform, app version, a fixed app name and an info field that holds a one-element
 * JSON array of module data, and SetUserInfo adds the optional user fields. Sign then hashes those
 * fields with HMAC-SHA1 into signature, and GetActivationParams returns them as a dictionary.
 * SetUserInfo must therefore come before Sign, or the signature will not cover the user values
 * that are sent. FromJson rebuilds an instance from JSON text, restoring only the [JsonProperty]
 * members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using BRIREREL.Foundations;

namespace BRIREREL
{
    /// <summary>
    /// With opt-in serialization only members marked [JsonProperty] are read or written, so
    /// mSerialNumber never reaches JSON and an instance from FromJson has a null SerialNumber.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BRIRERELGamePadActivationRequestInfo
    {
        [JsonProperty]
        public UInt64 date { get; set; }

        [JsonProperty]
        public string os { get; set; }

        [JsonProperty]
        public string appVersion { get; set; }

        [JsonProperty]
        public string appName { get; set; }

        [JsonProperty]
        public string signature { get; set; }

        [JsonProperty]
        public string email { get; set; }

        [JsonProperty]
        public string user_id { get; set; }

        [JsonProperty]
        public string token { get; set; }

        [JsonProperty]
        public string info { get; set; }

        private string mSerialNumber;

        public string SerialNumber { get { return mSerialNumber; } }

        public BRIRERELGamePadActivationRequestInfo()
        {

        }

        public BRIRERELGamePadActivationRequestInfo(string sn, string firmwareversion, UInt64 time)
        {
            this.mSerialNumber = sn;
            // The incoming time is multiplied by 1000, so a value of 5 is stored as 5000.
            this.date = time * 1000;
            this.os = BRIRERELPlatform.CurrentPlatform();
            this.appVersion = UnityEngine.Application.version;
            this.appName = "Robomaster";
            BRIRERELGamePadModuleInfo model = new BRIRERELGamePadModuleInfo(sn, firmwareversion);
            List<BRIRERELGamePadModuleInfo> infoList = new List<BRIRERELGamePadModuleInfo>();
            infoList.Add(model);
            // Only one module record is placed in the list, so info is a JSON array of length one.
            this.info = JsonConvert.SerializeObject(infoList);
        }

        /// <summary>
        /// Null or empty input, unparsable JSON and any exception during deserialization all give
        /// null instead of throwing.
        /// </summary>
        public static BRIRERELGamePadActivationRequestInfo FromJson(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject(json, typeof(BRIRERELGamePadActivationRequestInfo)) as BRIRERELGamePadActivationRequestInfo;
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        public bool Sign(string key)
        {
            // With no key the method returns false and leaves signature as it was.
            if (string.IsNullOrEmpty(key))
                return false;

            // Fields are joined in this fixed order with no separator and empty ones dropped; with
            // email and token empty, the string is date, info, os, appVersion, appName and user_id
            // run together.
            string signStr = this.ConcatStringParams(date.ToString(),
                    this.info,
                    os,
                    appVersion,
                    appName,
                    email,
                    user_id,
                    token);
            HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)); //编码格式必须为ASCII
            byte[] bt = hmac.ComputeHash(Encoding.ASCII.GetBytes(signStr));
            // BitConverter gives pairs like "0A-1F"; removing the dashes and uppercasing leaves 40
            // hex characters for the 20-byte SHA-1 digest.
            this.signature = BitConverter.ToString(bt).Replace("-", "").ToUpper();
            return true;

        }

        public void SetUserInfo(string userid, string token, string email)
        {
            this.user_id = userid;
            this.token = token;
            this.email = email;
        }

        /// <summary>
        /// The six base fields are always added, even when null (signature stays unset until Sign
        /// succeeds), while email, user_id and token appear only when non-empty.
        /// </summary>
        public Dictionary<string, string> GetActivationParams()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["date"] = this.date.ToString();
            param["info"] = this.info;
            param["os"] = this.os;
            param["appVersion"] = this.appVersion;
            param["appName"] = this.appName;
            param["signature"] = this.signature;
            if (!string.IsNullOrEmpty(this.email)) param["email"] = this.email;
            if (!string.IsNullOrEmpty(this.user_id)) param["user_id"] = this.user_id;
            if (!string.IsNullOrEmpty(this.token)) param["token"] = this.token;

            return param;
        }

        /// <summary>
        /// Skips null and empty entries, so ("12", "", "ab", null) returns "12ab".
        /// </summary>
        private string ConcatStringParams(params string[] args)
        {
            string res = "";
            for (int i = 0; i < args.Length; i++)
            {
                if (string.IsNullOrEmpty(args[i]))
                    continue;

                res += args[i];
            }
            return res;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class BRIRERELGamePadModuleInfo
    {
        [JsonProperty]
        public int deviceType { get; set; }

        [JsonProperty]
        public string productType { get; set; }

        [JsonProperty]
        public int subProductType { get; set; }

        [JsonProperty]
        public string sn { get; set; }

        [JsonProperty]
        public string firewareVersion { get; set; }

        public BRIRERELGamePadModuleInfo()
        {
            
        }

        /// <summary>
        /// Only sn and firmware version vary; the device type 0x1D, product type "GamePad" and
        /// sub-type 0 are fixed.
        /// </summary>
        public BRIRERELGamePadModuleInfo(string sn, string firmwareVersion)
        {
            this.sn = sn;
            this.firewareVersion = firmwareVersion;
            this.deviceType = 0x1D;
            this.productType = "GamePad";
            this.subProductType = 0;
        }
        
    }
}
