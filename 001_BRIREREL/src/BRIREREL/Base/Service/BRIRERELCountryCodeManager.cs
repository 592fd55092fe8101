/*
 * Gives one shared, lazily created instance that exposes the country code held by a
 * BRIRERELContryCodeContext and lets callers force it from a location or a string. The first
 * defaultManager call builds the context, and the context's constructor starts its own lookups.
 * The context's change event is relayed through OnCountryCodeChanged.
 */
using System;
using BRIREREL.Base.Service.Internal;
using UnityEngine;

namespace BRIREREL.Base.Service
{
    public class BRIRERELCountryCodeManager
    {
        BRIRERELContryCodeContext mContext = new BRIRERELContryCodeContext();
        private static BRIRERELCountryCodeManager s_DefaultManager;
        public event Action<string> OnCountryCodeChanged;
        public string CountryCode
        {
            get
            {
                return mContext.CountryCode;
            }
        }

        private BRIRERELCountryCodeManager()
        {
            // The handler checks for subscribers when each change happens, so listeners added
            // after construction still receive later changes.
            mContext.OnCountryCodeChanged += (countryCode) =>
            {
                if (OnCountryCodeChanged != null)
                {
                    OnCountryCodeChanged.Invoke(countryCode);
                }
            };
        }

        public static BRIRERELCountryCodeManager defaultManager()
        {
            if (s_DefaultManager == null)
            {
                s_DefaultManager = new BRIRERELCountryCodeManager();
            }
            return s_DefaultManager;
        }

        public void ForceUpdateWithLocation(float latitude, float longitude)
        {
            mContext.UpdateCountryCodeWithLocation(latitude, longitude);
        }

        public void ForceUpdateWithString(string countryCode)
        {
            mContext.UpdateCountryCodeWithString(countryCode);
        }
    }
}
