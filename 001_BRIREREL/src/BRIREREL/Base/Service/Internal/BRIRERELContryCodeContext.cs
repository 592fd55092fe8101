/*
 * Keeps the current country code together with the source it came from, and feeds it from lookups
 * that finish at different times. The constructor seeds the code from a PlayerPrefs cache,
 * subscribes to network reachability, starts a location coroutine, tries the SIM path and starts
 * an HTTP request. GPS coordinates are resolved by BRIRERELAreaCodeGetter on a worker thread, and
 * the result is dispatched back to the main thread. Every result passes through UpdateCountryCode,
 * which applies source precedence, caches the code and raises OnCountryCodeChanged.
 */
using System;
using System.Collections;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.Networking;

namespace BRIREREL.Base.Service.Internal
{
    public class BRIRERELContryCodeContext
    {
        /// <summary>
        /// Parsed by JsonUtility, which matches public fields by name, so these field names must
        /// equal the JSON keys of the response.
        /// </summary>
        [Serializable]
        internal class CountryCodeResult
        {
            public string country_code;
            public string country_name;
        }

        [Serializable]
        internal class CountryCodeMessage
        {
            public string[] extra_msg;
            public string msg;
            public CountryCodeResult result;
            public int status;
        }

        private CoroutineTool mCoroutineTool;
        private BRIRERELAreaCodeGetter mAreaCodeGetter;
        /// <summary>
        /// PlayerPrefs key where UpdateCountryCode stores each new code and where the constructor
        /// reads it back.
        /// </summary>
        private const string kCountryCodeCacheKey = "kCountryCodeCacheKey";

        private class DJIGPSLocation
        {
            public float Latitude
            {
                get;
                set;
            }
            public float Longitude
            {
                get;
                set;
            }
            public DJIGPSLocation(float lat, float lng)
            {
                Latitude = lat;
                Longitude = lng;
            }
            public bool IsValid()
            {
                // A pair where both values are within 0.000001 of zero counts as no fix: (0, 0) is
                // rejected, while (0, 10) is accepted.
                if (Math.Abs(Latitude) < 0.000001 && Math.Abs(Longitude) < 0.000001)
                {
                    return false;
                }
                return true;
            }
        }
        public event Action<string> OnCountryCodeChanged;
        public string CountryCode
        {
            get;
            set;
        }
        public BRIRERELCountryCodeSource Source
        {
            get;
            set;
        }
        public BRIRERELContryCodeContext()
        {
            this.Source = BRIRERELCountryCodeSource.Unknown;

            // Without a cached value the code starts as "US", offered with the LocalCache source.
            string countryCode = BRIRERELPlayerPrefs.GetString(kCountryCodeCacheKey, "US");
            this.UpdateCountryCode(countryCode, BRIRERELCountryCodeSource.LocalCache);

            mCoroutineTool = CoroutineTool.CreateCoroutineTool("BRIRERELContryCodeContext");
            mAreaCodeGetter = new BRIRERELAreaCodeGetter();
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnReachabilityChanged;
            // The handler also runs once with the current state, so a network that is already up
            // is handled without waiting for a change event.
            this.OnReachabilityChanged(BRIRERELNetworkManager.DefaultManager().InternetReachable);
            mCoroutineTool.StartCoroutine(StartLocationService());
            GetCountryCodeBySIMCard();
            mCoroutineTool.StartCoroutine(GetCountryCodeByNetwork());
        }

        public void UpdateCountryCodeWithLocation(float latitude, float longitude)
        {
            // Invalid pairs are dropped before a thread is started; GetCountryCodeByGPS checks
            // again because the location coroutine also calls it.
            DJIGPSLocation location = new DJIGPSLocation(latitude, longitude);
            if (!location.IsValid())
            {
                /* 非法坐标 */
                return;
            }
            (new System.Threading.Thread(GetCountryCodeByGPS)).Start(location);
        }

        public void UpdateCountryCodeWithString(string countryCode)
        {
            UpdateCountryCode(countryCode, BRIRERELCountryCodeSource.Custom);
        }

        private void OnReachabilityChanged(bool reachable)
        {
            if (reachable)
            {
                // The request is repeated only while the code still comes from the cache or is
                // unknown.
                if (this.Source == BRIRERELCountryCodeSource.LocalCache || this.Source == BRIRERELCountryCodeSource.Unknown)
                {
                    mCoroutineTool.StartCoroutine(GetCountryCodeByNetwork());
                }
            }
        }

        private IEnumerator GetCountryCodeByNetwork()
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Get Country Code By Network...");
            var url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.CountryCode);
            var request = UnityWebRequest.Get(url);
            request.timeout = 5;
            yield return request.SendWebRequest();
            // On a network or HTTP error the current code is kept, and only a later reachability
            // change starts another attempt.
            if (request.isNetworkError || request.isHttpError)
            {
                yield break;
            }
            try
            {
                // Parse exceptions are caught below and only logged, leaving the code unchanged.
                var message = JsonUtility.FromJson<CountryCodeMessage>(request.downloadHandler.text);
                if (message != null)
                {
                    var countryCode = message.result.country_code;
                    UpdateCountryCode(countryCode, BRIRERELCountryCodeSource.Network);
                }
            }
            catch (Exception ex)
            {
                BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Get Country Code By Network Error: " + ex.Message);
            }
            yield return true;
        }
        private void GetCountryCodeBySIMCard()
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Get Country Code By SIM Card...");
            string countryCode = null;
            if (string.IsNullOrEmpty(countryCode))
            {
                return;
            }
            UpdateCountryCode(countryCode, BRIRERELCountryCodeSource.SIMCard);
        }

        /// <summary>
        /// Runs on a worker thread. The lock keeps calls from using mAreaCodeGetter at the same
        /// time, because it caches its tree and last border in fields. The update is queued to the
        /// main thread because it writes PlayerPrefs and raises the event.
        /// </summary>
        private void GetCountryCodeByGPS(System.Object info)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Get Country Code By GPS...");
            var location = (DJIGPSLocation)info;
            if (!location.IsValid())
            {
                /* 非法坐标 */
                return;
            }
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Get Location: {" + location.Latitude + ", " + location.Longitude + "}");
            lock (this)
            {
                var areaCodeResult = mAreaCodeGetter.getAreaCodeByGPS(location.Latitude, location.Longitude);
                if (areaCodeResult != null && !string.IsNullOrEmpty(areaCodeResult.ac))
                {
                    MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                    {
                        UpdateCountryCode(areaCodeResult.ac, BRIRERELCountryCodeSource.GPS);
                    });
                }
            }
        }
        IEnumerator StartLocationService()
        {
            yield return new WaitForEndOfFrame();
            if (!Input.location.isEnabledByUser)
            {
                /* Input 没有开启地理位置服务 */
                yield break;
            }

            Input.location.Start();
            // Polls every 0.5 s and gives up after 20 s, which is at most 40 waits while the
            // service is still initializing.
            float TimeOut = 20.0f;
            while (Input.location.status == LocationServiceStatus.Initializing)
            {
                yield return new WaitForSeconds(0.5f);
                TimeOut = TimeOut - 0.5f;
                if (TimeOut <= 0)
                {
                    /* 获取地理坐标超时 */
                    yield break;
                }
            }

            // A status other than Running, such as Failed, gives no lookup; when running, one
            // reading from lastData is used.
            if (Input.location.status == LocationServiceStatus.Running)
            {
                DJIGPSLocation location = new DJIGPSLocation(Input.location.lastData.latitude, Input.location.lastData.longitude);
                (new System.Threading.Thread(GetCountryCodeByGPS)).Start(location);
            }
            Input.location.Stop();
        }
        /// <summary>
        /// An update applies only when the current Source compares greater than or equal to the new
        /// one, so sources with smaller enum values replace larger ones and a source can replace
        /// its own result. Source changes even when the code is the same, but the cache write and
        /// the event happen only when the code differs.
        /// </summary>
        private void UpdateCountryCode(string countryCode, BRIRERELCountryCodeSource source)
        {
            if (string.IsNullOrEmpty(countryCode))
            {
                return;
            }
            if (this.Source >= source)
            {
                BRIREREL.Foundations.Debuger.Log("log_ver1.0", "[RDK] Country Code Updated By " + source + ": CountryCode = " + countryCode);
                this.Source = source;
                if (this.CountryCode != countryCode)
                {
                    this.CountryCode = countryCode;
                    BRIRERELPlayerPrefs.SetString(kCountryCodeCacheKey, countryCode);
                    if (this.OnCountryCodeChanged != null)
                    {
                        this.OnCountryCodeChanged.Invoke(countryCode);
                    }
                }
            }
        }
    }
}
