/*
 * Holds the device and app fields that describe where analytics data comes from, as twelve
 * settable strings with no checks of their own. Valid is the only logic: it reports whether every
 * one of the twelve strings has been filled, so a caller can build the object step by step and
 * test it once at the end.
 */
using System;

namespace BRIREREL.Base.Service.Internal
{
    public class BRIRERELAnalyticsCommonInfo
    {
        /// <summary>
        /// 设备的唯一 ID
        /// </summary>
        public string UUID
        {
            get;
            set;
        }
        /// <summary>
        /// 设备品牌
        /// </summary>
        public string Brand
        {
            get;
            set;
        }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string Model
        {
            get;
            set;
        }
        /// <summary>
        /// 分辨率
        /// </summary>
        public string Size
        {
            get;
            set;
        }
        /// <summary>
        /// 操作系统类型
        /// </summary>
        public string OSType
        {
            get;
            set;
        }

        /// <summary>
        /// 操作系统版本
        /// </summary>        
        public string OSVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 令牌
        /// </summary>
        public string Token
        {
            get;
            set;
        }

        /// <summary>
        /// 语言版本
        /// </summary>        
        public string Language
        {
            get;
            set;
        }

        /// <summary>
        /// APP 的版本号
        /// </summary>
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// 国家
        /// </summary>        
        public string Country
        {
            get;
            set;
        }
        /// <summary>
        /// 国家码
        /// </summary>
        public string CountryCode
        {
            get;
            set;
        }

        /// <summary>
        /// 渠道
        /// </summary>        
        public string Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true only when all twelve strings are neither null nor empty. For example, a
        /// newly created object gives false, and so does one where every field is set except
        /// Channel, which is still null.
        /// </summary>
        public bool Valid()
        {
            return !(String.IsNullOrEmpty(UUID) || String.IsNullOrEmpty(Brand) || String.IsNullOrEmpty(Model) ||
                     String.IsNullOrEmpty(Size) || String.IsNullOrEmpty(OSType) || String.IsNullOrEmpty(OSVersion) ||
                     String.IsNullOrEmpty(Token) || String.IsNullOrEmpty(Language) || String.IsNullOrEmpty(Version) ||
                     String.IsNullOrEmpty(Country) || String.IsNullOrEmpty(CountryCode) || String.IsNullOrEmpty(Channel));
        }
    }
}
