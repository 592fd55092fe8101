/*
 * Fetches, caches and serves announcement bulletins sorted per language. When the network becomes
 * reachable, BRIRERELBulletinManager posts a signed request, and ParseServerData turns the
 * response into per-language lists through BRIRERELBulletin.FromString. OnFetchCompleted then
 * merges read flags from the lists already held, drops expired entries, raises OnBulltinUpdated
 * and persists everything to player prefs. The same dictionary, mBulletins, is shared by the
 * cache, the fetch and SetHasRead. On startup, Awake restores the cache before Start triggers the
 * first fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRIREREL.Base.Service;
using COMMON;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using BRIREREL.Features;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace BRIREREL.Features
{
    /// <summary>
    /// One announcement in one language; a bulletin published in several languages becomes several
    /// instances that share a GUID.
    /// </summary>
    public class BRIRERELBulletin
    {
        /// <summary>
        /// Identity key: Equals and GetHashCode compare only this value, so instances in different
        /// languages with the same GUID count as equal.
        /// </summary>
        public string GUID { get; internal set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Link { get; set; }
        /// <summary>
        /// Seconds since 1970, parsed from "public_time"; newer values sort first.
        /// </summary>
        public ulong PublicDate { get; set; }
        /// <summary>
        /// Seconds since 1970, parsed from "expired_time"; Expired compares the current time
        /// against it.
        /// </summary>
        public ulong ExpiredDate { get; set; }
        public BRIRERELLanguageType Language { get; set; }
        /// <summary>
        /// Local read flag; it never comes from the server and is kept across fetches by
        /// OnFetchCompleted and stored in the cache.
        /// </summary>
        public bool HasRead { get; set; }

        public BRIRERELBulletin(string guid)
        {
            this.GUID = guid;
        }

        /// <summary>
        /// Builds one bulletin per language block found in a single server entry, all sharing the
        /// entry's guid and dates. A null or empty string yields an empty list. Missing guid, time,
        /// title or content fields, or non-numeric times, throw, and ParseServerData catches that
        /// per entry.
        /// </summary>
        public static List<BRIRERELBulletin> FromString(string data)
        {
            var result = new List<BRIRERELBulletin>();
            
            if (!string.IsNullOrEmpty(data))
            {
                // The value may be a JSON object's text, so it is parsed again here as a JObject.
                JObject bulletinJson = (JObject) Newtonsoft.Json.JsonConvert.DeserializeObject(data);

                string _guid = bulletinJson["guid"].ToString();
                string publicDate = bulletinJson["public_time"].ToString();
                string expiredDate = bulletinJson["expired_time"].ToString();

                // ulong.Parse throws on negative or non-numeric text, which discards the whole
                // entry.
                ulong pd = ulong.Parse(publicDate);
                ulong ed = ulong.Parse(expiredDate);

                // The "cn" block is mapped to the zh language.
                var cn = bulletinJson["cn"];
                if (cn != null)
                {
                    var cnJson = (JObject) Newtonsoft.Json.JsonConvert.DeserializeObject(cn.ToString());

                    BRIRERELBulletin bulletin = new BRIRERELBulletin(_guid);
                    bulletin.Language = BRIRERELLanguageType.zh;
                    bulletin.Title = cnJson["title"].ToString();
                    bulletin.Content = cnJson["content"].ToString();
                    bulletin.PublicDate = pd;
                    bulletin.ExpiredDate = ed;
                    // Link is optional; if the key is absent, Link stays null.
                    if (cnJson["link"] != null)
                    {
                        bulletin.Link = cnJson["link"].ToString();
                    }
                    result.Add(bulletin);
                }

                var jp = bulletinJson["jp"];
                if (jp != null)
                {
                    var jpJson = (JObject) Newtonsoft.Json.JsonConvert.DeserializeObject(jp.ToString());

                    BRIRERELBulletin bulletin = new BRIRERELBulletin(_guid);
                    bulletin.Language = BRIRERELLanguageType.ja;
                    bulletin.Title = jpJson["title"].ToString();
                    bulletin.Content = jpJson["content"].ToString();
                    bulletin.PublicDate = pd;
                    bulletin.ExpiredDate = ed;
                    if (jpJson["link"] != null)
                    {
                        bulletin.Link = jpJson["link"].ToString();
                    }
                    result.Add(bulletin);
                }

                // Every language whose enum name appears as a key in the entry gets its own
                // bulletin; "link" is again optional.
                foreach (BRIRERELLanguageType lang in Enum.GetValues(typeof(BRIRERELLanguageType)))
                {
                    var lang_token = bulletinJson[lang.ToString()];
                    if (lang_token != null)
                    {
                        var lang_json = (JObject) Newtonsoft.Json.JsonConvert.DeserializeObject(lang_token.ToString());
                        if (lang_json != null)
                        {
                            BRIRERELBulletin bulletin = new BRIRERELBulletin(_guid);
                            bulletin.Language = lang;
                            bulletin.Title = lang_json["title"].ToString();
                            bulletin.Content = lang_json["content"].ToString();
                            bulletin.PublicDate = pd;
                            bulletin.ExpiredDate = ed;
                            if (lang_json["link"] != null)
                            {
                                bulletin.Link = lang_json["link"].ToString();
                            }
                            result.Add(bulletin);
                        }
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Expired once the current time reaches ExpiredDate; with ExpiredDate 1000, a current time
        /// of 1000 already counts as expired.
        /// </summary>
        public bool Expired()
        {
            if (BRIRERELHelper.TimeFrom1970InSeconds() >= ExpiredDate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets List.Contains in ParseServerData match a different instance by GUID alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is BRIRERELBulletin)
            {
                var bulletin = obj as BRIRERELBulletin;
                if (this.GUID == bulletin.GUID)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stays consistent with Equals by hashing only the GUID.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GUID.GetHashCode();
        }
    }

    /// <summary>
    /// MonoBehaviour that exposes itself as a static instance through DefaultManager once Awake has
    /// run, and owns the bulletin lists for every language.
    /// </summary>
    public class BRIRERELBulletinManager : MonoBehaviour
    {
        /// <summary>
        /// Its name is sent as the "env" request field; Awake always selects PROD.
        /// </summary>
        enum BRIRERELBulletinEnvironment
        {
            DEV, // 开发
            TEST, // 测试
            STAG, // 仿真
            PRE_PROD, // 预生产
            PROD, // 生产
        }

        private const string kBulletinNamespace = "Bulletin";
        /// <summary>
        /// Player-prefs key under which the whole language-to-list dictionary is stored as JSON.
        /// </summary>
        private const string kBulletingCacheKey = "4e0ec5fe-ae7a-7acf14e36d80";
        private BRIRERELBulletinEnvironment mEnvironment;
        /// <summary>
        /// Set in Awake; DefaultManager returns null before that.
        /// </summary>
        private static BRIRERELBulletinManager s_BulletinManager;

        /// <summary>
        /// Holds the current list for each language; it is replaced wholesale by LoadFromCache and
        /// per language by OnFetchCompleted.
        /// </summary>
        private Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>> mBulletins = new Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>>();

        /// <summary>
        /// Raised with a language and its full current list after a cache load, a fetch, or a
        /// read-flag change.
        /// </summary>
        public event Action<BRIRERELLanguageType, List<BRIRERELBulletin>> OnBulltinUpdated;

        public static BRIRERELBulletinManager DefaultManager()
        {
            return s_BulletinManager;
        }

        /// <summary>
        /// The cache is loaded here, before Start begins any network fetch, so the fetched data can
        /// inherit the cached read flags.
        /// </summary>
        void Awake()
        {
            BRIRERELBulletinManager.s_BulletinManager = this;
            this.mEnvironment = BRIRERELBulletinEnvironment.PROD;
            LoadFromCache();
        }

        void Start()
        {
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnReachabilityChanged;
            // Called immediately with the current state, so a fetch begins at once if the device
            // is already online.
            OnReachabilityChanged(BRIRERELNetworkManager.DefaultManager().InternetReachable);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy; an unknown language gets a fresh empty list
        /// that is not stored.
        /// </summary>
        public List<BRIRERELBulletin> GetBulletins(BRIRERELLanguageType language)
        {
            if (mBulletins.ContainsKey(language))
            {
                return mBulletins[language];
            }
            else
            {
                return new List<BRIRERELBulletin>();
            }
        }

        /// <summary>
        /// Marks every stored bulletin with the same GUID as read, in each language list, then
        /// saves the cache.
        /// </summary>
        public void SetHasRead(BRIRERELBulletin bulletin)
        {
            // The check is on the object passed in, so passing an instance already flagged skips
            // everything, including the save.
            if (bulletin.HasRead)
            {
                return;
            }

            foreach (var bulletins in this.mBulletins.Values)
            {
                // This is only a placeholder; it is overwritten whenever a match sets hasChanged.
                BRIRERELLanguageType updatedLang = BRIRERELLanguageType.zh;
                bool hasChanged = false;
                foreach (var item in bulletins)
                {
                    if (item.GUID == bulletin.GUID)
                    {
                        item.HasRead = true;
                        hasChanged = true;
                        updatedLang = item.Language;
                        break;
                    }
                }
                if (hasChanged)
                {
                    if (this.OnBulltinUpdated != null)
                    {
                        // Fires once for each language list that contained the GUID, passing that
                        // whole list.
                        this.OnBulltinUpdated(updatedLang, bulletins);
                    }
                }
            }

            SaveToCache();
        }

        /// <summary>
        /// Only a transition to reachable triggers a fetch; losing connectivity does nothing.
        /// </summary>
        private void OnReachabilityChanged(bool reachable)
        {
            if (reachable)
            {
                FetchBulletinsData(kBulletinNamespace, ParseServerData);
            }
        }

        /// <summary>
        /// Signs the given headers with HMAC-SHA256. Keys are sorted and appended as
        /// "&amp;key=value" after a fixed path. For example, {B:2, A:1} becomes
        /// "/api/cloudcontrol/config&amp;A=1&amp;B=2", which is hashed with a keychain key and then
        /// Base64-encoded.
        /// </summary>
        string GetSign(Dictionary<string, string> parameters)
        {
            List<string> keys = new List<string>();
            foreach (var item in parameters.Keys)
            {
                keys.Add(item);
            }
            // Sorting makes the signature independent of dictionary order, so that the server can
            // rebuild the same string.
            keys.Sort((string a, string b)=>{ return string.Compare(a, b); });

            string signSource = "/api/cloudcontrol/config";
            for (int i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                signSource += string.Format("&{0}={1}", key, parameters[key]);
            }
            string key1 = BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.kPBChainIndex_RDK_RoboSecurity);
            // Both the key and the source are encoded as ASCII before hashing.
            string signValue = BRIRERELCommonAlgorithm.Base64Encode(new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.ASCII.GetBytes(key1)).ComputeHash(System.Text.Encoding.ASCII.GetBytes(signSource)));
            Debuger.Log("log_ver1.0","[RDK][Bulletin]: Content: " + signSource + " Sign:" + signValue);
            return signValue;
        }

        /// <summary>
        /// Validates the response envelope, then collects the bulletins under data.Bulletin into
        /// per-language lists. Any envelope failure returns early without calling OnFetchCompleted,
        /// which keeps the reachability subscription in place for a later retry.
        /// </summary>
        private void ParseServerData(string serverData)
        {
            if (string.IsNullOrEmpty(serverData))
            {
                return;
            }

            // Malformed text, including the non-JSON "N/A" placeholder from the fetch, fails here
            // and is only logged.
            JObject json = null;
            try
            {
                // 异常的数据会导致解析失败
                json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(serverData);
            }
            catch (Exception e)
            {
                Debuger.Log("log_ver1.0","[RDK][Bulletin] Bulletin Parse Error: " + e.Message);
                return;
            }

            if (json == null)
            {
                return;
            }

            var result = json["result"];
            if (result == null)
            {
                return;
            }

            var resultCode = result["code"];
            // Comparing by text accepts a numeric 0 or the string "0"; anything else is logged and
            // abandoned.
            if (resultCode == null || resultCode.ToString() != "0")
            {
                string errorMessage = "error";
                if (result["message"] != null)
                {
                    errorMessage = result["message"].ToString();
                }
                Debuger.Log("log_ver1.0","[RDK][Bulletin]: Result Error: " + errorMessage);
                return;
            }

            // Pre-filled with an empty list for every language, so OnFetchCompleted replaces every
            // language's list, even when the server sent nothing for it.
            Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>> newBulletinsDict = new Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>>();
            foreach (BRIRERELLanguageType lang in Enum.GetValues(typeof(BRIRERELLanguageType)))
            {
                newBulletinsDict.Add(lang, new List<BRIRERELBulletin>());
            }
            var data = json["data"];
            if (data != null && data.HasValues)
            {
                JToken bulletinList = null;
                // Only the property named after kBulletinNamespace is used; other namespaces in
                // "data" are ignored.
                foreach (var item in data.Children())
                {
                    if (item is JProperty)
                    {
                        var namespaceProperty = item as JProperty;
                        if (namespaceProperty.Name == kBulletinNamespace)
                        {
                            bulletinList = namespaceProperty.Value;
                            break;
                        }
                    }
                }

                // Each child property is one bulletin entry keyed by an id; its value is handed to
                // FromString.
                if (bulletinList != null && bulletinList.HasValues)
                {
                    foreach (var item in bulletinList.Children())
                    {
                        if (item is JProperty)
                        {
                            var bulletinProp = item as JProperty;
                            // Each entry is caught on its own, so one malformed bulletin is
                            // skipped without losing the others.
                            try
                            {
                                var bulletins = BRIRERELBulletin.FromString(bulletinProp.Value.ToString());
                                foreach (var bulletin in bulletins)
                                {
                                    // Duplicate GUIDs within one language are dropped, and the
                                    // first one seen is kept.
                                    if (newBulletinsDict[bulletin.Language].Contains(bulletin) == false)
                                    {
                                        newBulletinsDict[bulletin.Language].Add(bulletin);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogFormat("[RDK][Bulletin] Bulletin[{0}] Parse Error: {1}", bulletinProp.Name, e.Message);
                            }
                        }
                    }
                }
            }

            // Reached only when the result code is "0", even if no bulletins were found.
            OnFetchCompleted(newBulletinsDict);
        }

        /// <summary>
        /// Installs freshly fetched lists, carrying over the read state of bulletins that were
        /// already known, then notifies listeners and saves.
        /// </summary>
        private void OnFetchCompleted(Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>> dict)
        {
            // After one successful fetch, reachability changes no longer trigger new fetches for
            // this instance.
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnReachabilityChanged;
            foreach (BRIRERELLanguageType lang in Enum.GetValues(typeof(BRIRERELLanguageType)))
            {
                List<BRIRERELBulletin> serverBulletins = new List<BRIRERELBulletin>();
                // This is the list currently held for the language, from the cache or a previous
                // fetch; it is used only to look up read flags.
                if (mBulletins.ContainsKey(lang))
                {
                    serverBulletins = mBulletins[lang];
                }
                if (dict.ContainsKey(lang))
                {
                    List<BRIRERELBulletin> newBulletins = dict[lang];
                    foreach (var newBulletin in newBulletins)
                    {
                        BRIRERELBulletin target = null;
                        foreach (var bulletin in serverBulletins)
                        {
                            if (bulletin.GUID == newBulletin.GUID)
                            {
                                target = bulletin;
                                break;
                            }
                        }

                        if (target != null)
                        {
                            // The new object replaces the old one, so its read flag is copied by
                            // matching GUID within the same language.
                            newBulletin.HasRead = target.HasRead;
                        }
                    }

                    // Expired bulletins are removed and the rest ordered newest first before they
                    // are stored or broadcast.
                    Sort(newBulletins);

                    mBulletins[lang] = newBulletins;

                    if (this.OnBulltinUpdated != null)
                    {
                        this.OnBulltinUpdated(lang, newBulletins);
                    }
                }
            }

            // Persists the merged state, including read flags, so the next launch starts from it.
            SaveToCache();
        }

        /// <summary>
        /// 将公告根据公告发布时间降序排序，同时去除已过期的公告
        /// </summary>
        /// <param name="bulletins">公告数组</param>
        void Sort(List<BRIRERELBulletin> bulletins)
        {
            // Iterates over a copy because removing items from the list while enumerating it
            // directly would throw.
            foreach (var item in new List<BRIRERELBulletin>(bulletins))
            {
                if (item.Expired())
                {
                    bulletins.Remove(item);
                }
            }
            
            // Descending by PublicDate: dates 5, 9 and 7 end up as 9, 7, 5; equal dates compare as
            // 0, so their order is not guaranteed.
            bulletins.Sort((BRIRERELBulletin x, BRIRERELBulletin y) => { if (x.PublicDate < y.PublicDate) { return 1; } else if (x.PublicDate > y.PublicDate) { return -1; } else { return 0; } });
        }

        /// <summary>
        /// Restores mBulletins from player prefs, prunes expired entries and notifies any listeners
        /// already subscribed.
        /// </summary>
        void LoadFromCache()
        {
            // An empty or missing value leaves mBulletins as it is.
            string json = BRIRERELPlayerPrefs.GetString(kBulletingCacheKey);
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var cachedBulletinDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<BRIRERELLanguageType, List<BRIRERELBulletin>>>(json);
                    if (cachedBulletinDic != null)
                    {
                        // A JSON null result keeps the existing dictionary rather than setting it
                        // to null.
                        this.mBulletins = cachedBulletinDic;
                    }

                    // Expired items are pruned again because time has passed since the lists were
                    // saved.
                    foreach (var item in this.mBulletins)
                    {
                        Sort(item.Value);
                    }

                    // Only languages present in the restored dictionary are reported.
                    if (this.OnBulltinUpdated != null)
                    {
                        foreach (BRIRERELLanguageType lang in Enum.GetValues(typeof(BRIRERELLanguageType)))
                        {
                            if (mBulletins.ContainsKey(lang))
                            {
                                this.OnBulltinUpdated(lang, mBulletins[lang]);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Debuger.Log("log_ver1.0","BRIRERELBulletin LoadFromCache异常");
                    // An unreadable cache is deleted so the same failure does not repeat on every
                    // launch.
                    BRIRERELPlayerPrefs.DeleteKey(kBulletingCacheKey);
                }
            }
        }

        /// <summary>
        /// Writes the whole dictionary, read flags included, under the cache key.
        /// </summary>
        void SaveToCache()
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(this.mBulletins);
            BRIRERELPlayerPrefs.SetString(kBulletingCacheKey, json);
            // Save forces the write to storage instead of waiting for it to happen later.
            BRIRERELPlayerPrefs.Save();
        }

        /// <summary>
        /// Coroutine that posts the bulletin request for one namespace and passes the body to the
        /// callback only when there is neither an HTTP error nor a network error.
        /// </summary>
        IEnumerator IFetchBulletinsData(string kNameSpace, Action<string> parseDataAction)
        {
            byte[] nonceBytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(nonceBytes);
            }
            // The modulo keeps the nonce non-negative: a raw value of 4294967295 becomes
            // 4294967295 % 2147483647 = 1.
            int nonce = (int)(BitConverter.ToUInt32(nonceBytes, 0) % (uint)int.MaxValue);

            Dictionary<string, string> header = new Dictionary<string, string>();
            // These four headers are both sent and signed; X-Wk-Sign and Content-Type, set later,
            // are not part of the signature.
            header.Add("X-Wk-SecretId", BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.kPBChainIndex_RDK_BulletinRequestSecretId));
            // The timestamp is in seconds, the same unit Expired uses.
            header.Add("X-Wk-Timestamp", BRIRERELHelper.TimeFrom1970InSeconds().ToString());
            header.Add("X-Wk-Nonce", nonce.ToString());
            header.Add("X-Wk-Signature-Method", "HmacSHA256");

            BRIRERELBulletinRequestParam paramData = new BRIRERELBulletinRequestParam();
            paramData.app_name = "bulletin";
            paramData.env = this.mEnvironment.ToString();
            paramData.user_id = Singleton<global::Base.AppService.AccountManager>.Instance.SignProfileModel.user_id;
            paramData.device_uuid = SystemInfo.deviceUniqueIdentifier;
            paramData.country = BRIRERELCountryCodeManager.defaultManager().CountryCode;
            paramData.platform = BRIRERELPlatform.CurrentPlatform();
            paramData.platform_version = SystemInfo.operatingSystem;
            paramData.app_version = Application.version;
            paramData.namespaces.Add(kNameSpace);

            string resquestJson = Newtonsoft.Json.JsonConvert.SerializeObject(paramData);
            Debuger.Log("log_ver1.0","[RDK][Bulletin]: RequrestParam = " + resquestJson);

            string serverHost = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.CloudeControl, global::Base.AppService.NetworkConst.isDebug);
            UnityWebRequest request = new UnityWebRequest(serverHost, UnityWebRequest.kHttpVerbPOST);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(resquestJson));
            // Timeout in seconds; a request that expires counts as a network error below.
            request.timeout = 10;
            // Certificate validation for this request is delegated to
            // BRIRERELWebRequestCertHandler.
            request.certificateHandler = new BRIRERELWebRequestCertHandler();
            foreach (var item in header)
            {
                request.SetRequestHeader(item.Key, item.Value);
            }

            // The signature is computed from the same dictionary that was sent, so the header
            // values match what was signed.
            string sign = GetSign(header);
            request.SetRequestHeader("X-Wk-Sign", sign);
            request.SetRequestHeader("Content-Type", "application/json");
            yield return request.SendWebRequest();

            // If the body is empty, this placeholder is what gets logged or passed on.
            string json = "N/A";
            if (request.downloadedBytes > 0)
            {
                json = request.downloadHandler.text;
            }
            // An HTTP error logs the response body and does not parse it.
            if (request.isHttpError)
            {
                Debuger.Log("log_ver1.0","[RDK][Bulletin]: Result = " + json);
            }
            else if (request.isNetworkError)
            {
                Debuger.Log("log_ver1.0","[RDK][Bulletin]: Result = NetworkError");
            }
            else
            {
                Debuger.Log("log_ver1.0","[RDK][Bulletin]: Result.Len = " + json.Length);
                // A successful response is handed over here, which is ParseServerData in the
                // reachability path.
                if (parseDataAction != null)
                {
                    parseDataAction.Invoke(json);
                }
            }
        }

        /// <summary>
        /// Needs an active MonoBehaviour, since the fetch runs as a coroutine on this component.
        /// </summary>
        public void FetchBulletinsData(string kNameSpace, Action<string> parseDataAction)
        {
            StartCoroutine(IFetchBulletinsData(kNameSpace, parseDataAction));
        }
    }
}
