/*
 * Wraps a native analytics library. The constructor takes a snapshot of device and app details
 * into a common-info record. Initialize opens the library's on-disk store and pushes those details
 * as shared upload fields, and AddAnalytics queues events as JSON. One flag, mInitializd, gates
 * event adds, log printing and the native half of SetLanguage and SetCountryCode, so values set
 * before Initialize are only stored and are sent when Initialize runs. StartUpload and StopUpload
 * drive periodic upload after Initialize, and Uninitialize clears the flag so later adds are
 * dropped.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DebugerTool = BRIREREL.Foundations.Debuger;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace BRIREREL.Base.Service.Internal
{

    public class BRIRERELAnalyticsContext {
#region DllImport

        //影响Uploader的属性

        private const int kAnalyticsUploadInterval = 20; // 秒,上传间隔
        /// <summary>
        /// StartUpload hands both limits unchanged to AnalyticsStartUploadWithTimeInterval, and
        /// nothing else in this class reads them.
        /// </summary>
        private const int kAnalyticsUploadMaxCount = 50; // 条,单次上传最大条目

        /// <summary>
        /// Set at the start of Initialize and cleared only by Uninitialize; while false,
        /// AddAnalytics, PrintCommonInfo and the native calls in the setters do nothing.
        /// </summary>
        private bool mInitializd;

        /// <summary>
        /// The app id and secret key are kept only so Initialize can pass them to
        /// AnalyticsInitialize.
        /// </summary>
        private readonly string mAppId;
        private readonly string mSecretKey;

        /// <summary>
        /// DllImport resolves this library name at the first native call, so a missing library
        /// raises DllNotFoundException there rather than when the object is constructed.
        /// </summary>
        private const string AnalyticsLibName = "djianalytics";

        // 初始化库,必须优先调用
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsInitialize")]
        static extern void AnalyticsInitialize(string dbPath, string appId, string secretKey);

        // 反初始化
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsUninitialize")]
        static extern void AnalyticsUninitialize();

        // 设置DebugEnable
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetDebugEnabled")]
        static extern void AnalyticsSetDebugEnabled(bool debug);

        // 设置Flavor
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetFlavor")]
        static extern void AnalyticsSetFlavor(string flavor);

        // 以下参数为上传时,放置在公共字段中

        // 设置uuid
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetUUID")]
        static extern void AnalyticsSetUUID(string uuid); // 不能为null

        // 设置设备信息
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetDeviceInfo")]
        static extern void AnalyticsSetDeviceInfo(string brand, string model, string size, string ostype, string osversion); //brand 不能为null

        // 设置应用版本
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetAppVersion")]
        static extern void AnalyticsSetAppVersion(string version); //不能空值

        // 设置应用语言
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetAppLanguage")]
        static extern void AnalyticsSetAppLanguage(string language); //不能空值

        // 设置用户token
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetUserToken")]
        static extern void AnalyticsSetUserToken(string token); //不能为空值

        // 设置国家信息
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetCountryInfo")]
        static extern void AnalyticsSetCountryInfo(string countryName, string countryCode);

        // 设置应用渠道
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetAppChannel")]
        static extern void AnalyticsSetAppChannel(string channel);

        // 设置上传回调
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsSetUploadStatusCallback")]
        static extern void AnalyticsSetUploadStatusCallback(AnalyticsUploadStatusCallback callback, IntPtr usrObj);

        // 开始上传
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsStartUploadWithTimeInterval")]
        static extern void AnalyticsStartUploadWithTimeInterval(int seconds, int maxCount);

        // 结束上传
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsStopUpload")]
        static extern void AnalyticsStopUpload();

        // 添加事件
        [DllImport(AnalyticsLibName, EntryPoint = "AnalyticsAdd")]
        static extern void AnalyticsAdd(string name, string info, int type);

#endregion

        /// <summary>
        /// Local copy of the shared fields; the native side sees a value only when Initialize or
        /// one of the setters forwards it.
        /// </summary>
        private readonly BRIRERELAnalyticsCommonInfo mCommonInfo = new BRIRERELAnalyticsCommonInfo();

        public BRIRERELAnalyticsContext(string appId, string secretKey) {
            this.mAppId = appId;
            this.mSecretKey = secretKey;
            this.mCommonInfo.UUID = SystemInfo.deviceUniqueIdentifier;
            this.mCommonInfo.Brand = GetBrand();
            this.mCommonInfo.Model = SystemInfo.deviceModel;
            // For a 1920 by 1080 screen this yields "1920 x 1080", read once at construction and
            // not refreshed on resize.
            this.mCommonInfo.Size = Screen.width + " x " + Screen.height;
            this.mCommonInfo.OSVersion = SystemInfo.operatingSystem;
            // Placeholder kept until SetLanguage stores a real language, because the native
            // language setter must not receive an empty value.
            this.mCommonInfo.Language = "Unknown"; //不能为空值
            this.mCommonInfo.Version = Application.version;
            // Events are tied to this token until something else changes it; no setter for the
            // token exists in this class.
            this.mCommonInfo.Token = "anonymous";
        }

        // 初始化库
        public void Initialize() {
            if (this.mInitializd) {
                return;
            }

            // The flag is raised before any native call, so if a later step throws, another
            // Initialize returns early and the library is not retried.
            this.mInitializd = true;

            // The store lives in a "data" folder under Unity's persistent data path, and the
            // folder is created if it is missing before its path goes to the native side.
            var dbPath = Path.Combine(Application.persistentDataPath, "data");
            var dbDir = new DirectoryInfo(dbPath);

            DebugerTool.Log("Analytics", "Database Path: " + dbPath);

            if (!dbDir.Exists) {
                dbDir.Create();
            }

            // Must run before every other native setter, which is why the shared fields are pushed
            // only after it.
            AnalyticsInitialize(dbPath, this.mAppId, this.mSecretKey);

            AnalyticsSetDebugEnabled(false);
            AnalyticsSetFlavor("Release");
            // The UUID is read again from SystemInfo rather than from mCommonInfo, and a null
            // falls back to an empty string instead of "Unknown".
            AnalyticsSetUUID(GetNonnull(SystemInfo.deviceUniqueIdentifier));

            // Null fields become "Unknown"; an empty string passes through unchanged because
            // GetNonnull tests only for null.
            var brand = GetNonnull(this.mCommonInfo.Brand, "Unknown");
            var model = GetNonnull(this.mCommonInfo.Model, "Unknown");
            var size = GetNonnull(this.mCommonInfo.Size, "Unknown");
            var osType = GetNonnull(this.mCommonInfo.OSType, "Unknown");
            var osVersion = GetNonnull(this.mCommonInfo.OSVersion, "Unknown");
            AnalyticsSetDeviceInfo(brand, model, size, osType, osVersion);
            AnalyticsSetAppVersion(GetNonnull(this.mCommonInfo.Version, "Unknown"));
            AnalyticsSetAppChannel(GetNonnull(this.mCommonInfo.Channel, "Unknown"));
            AnalyticsSetUserToken(GetNonnull(this.mCommonInfo.Token, "Unknown"));
            AnalyticsSetAppLanguage(GetNonnull(this.mCommonInfo.Language, "Unknown"));
            // The country is sent only when a code was stored, for example by SetCountryCode("JP")
            // before Initialize; with no code, no country call is made.
            if (!string.IsNullOrEmpty(this.mCommonInfo.CountryCode)) {
                AnalyticsSetCountryInfo(GetNonnull(this.mCommonInfo.Country), GetNonnull(this.mCommonInfo.CountryCode));
            }

            this.PrintCommonInfo();
        }

        /// <summary>
        /// Clearing the flag lets a later Initialize run the whole setup again.
        /// </summary>
        public void Uninitialize() {
            if (this.mInitializd) {
                this.mInitializd = false;
                AnalyticsUninitialize();
            }
        }

        public void PrintCommonInfo() {
            if (!this.mInitializd)
                return;

            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: ******************************** ");
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: UUID: " + this.mCommonInfo.UUID);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Brand: " + this.mCommonInfo.Brand);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Model: " + this.mCommonInfo.Model);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Size: " + this.mCommonInfo.Size);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: OSType: " + this.mCommonInfo.OSType);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: OSVersion: " + this.mCommonInfo.OSVersion);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Version: " + this.mCommonInfo.Version);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Language: " + this.mCommonInfo.Language);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Token: " + this.mCommonInfo.Token);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Country: " + this.mCommonInfo.Country);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: CountryCode: " + this.mCommonInfo.CountryCode);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: Channel: " + this.mCommonInfo.Channel);
            DebugerTool.Log("log_ver1.0", "[RDK] CommonInfo: ******************************** ");
        }

        /// <summary>
        /// Before Initialize or after Uninitialize the event is dropped silently. A null info
        /// dictionary reaches the native side as a null string rather than as "{}".
        /// </summary>
        public void AddAnalytics(string name, Dictionary<string, string> info,
            BRIRERELAnalyticsType type = BRIRERELAnalyticsType.Statistics) {
            if (!this.mInitializd)
                return;

            var jvalue = (string) null ;
            if(info != null) {
                // For example, {"page": "home"} becomes the text {"page":"home"}.
                jvalue = JsonConvert.SerializeObject(info); // dict转json
            }
            // The enum's integer value is passed across as-is, so the order of
            // BRIRERELAnalyticsType must match the native side.
            AnalyticsAdd(name, jvalue, (int)type);

            DebugerTool.Log("Analytics", "Add Analytics, Name = " + name + ",jvalue:" + jvalue);
        }

        /// <summary>
        /// A null or empty language is ignored and the previous value stays. Otherwise the value is
        /// stored at once and is also forwarded if the library is already initialized.
        /// </summary>
        public void SetLanguage(string language) {
            if (string.IsNullOrEmpty(language))
                return;
            this.mCommonInfo.Language = language;
            if (!this.mInitializd)
                return;
            AnalyticsSetAppLanguage(GetNonnull(language));
            this.PrintCommonInfo();
        }

        /// <summary>
        /// Stores the code even when no country name can be resolved, so Initialize can forward it
        /// later.
        /// </summary>
        public void SetCountryCode(string countryCode) {
            if (string.IsNullOrEmpty(countryCode))
                return;
            string country;
            try {
                // RegionInfo takes codes such as "JP", and DisplayName is localized by the .NET UI
                // culture, for example "Japan" under English. An unknown code throws
                // ArgumentException and is caught below.
                var regionInfo = new RegionInfo(countryCode);
                country = regionInfo.DisplayName; // 国家名 
            }
            catch (Exception) {
                // The code is kept with "Unknown" as its name, so a bad code still reaches the
                // native side.
                country = "Unknown";
            }

            this.mCommonInfo.CountryCode = countryCode;
            this.mCommonInfo.Country = country;
            if (!this.mInitializd)
                return;
            AnalyticsSetCountryInfo(GetNonnull(country), GetNonnull(countryCode));
            this.PrintCommonInfo();
        }

        /// <summary>
        /// There is no mInitializd check here, so call it only after Initialize has run.
        /// </summary>
        public void StartUpload() {
            DebugerTool.Log("Analytics", "Start Post Analytics... ");
            AnalyticsStartUploadWithTimeInterval(kAnalyticsUploadInterval, kAnalyticsUploadMaxCount);
        }

        public void StopUpload() {
            DebugerTool.Log("Analytics", "Stop Post Analytics...  ");
            AnalyticsStopUpload();
        }

        string GetBrand() {
            return "Apple";
        }

        /// <summary>
        /// Replaces only null; empty strings are returned as they are.
        /// </summary>
        string GetNonnull(string val, string defValue = "")
        {
            if (val == null)
                return defValue;
            return val;
        }

        private delegate void AnalyticsUploadStatusCallback(int status, string message, IntPtr usrObj);
    }
}
