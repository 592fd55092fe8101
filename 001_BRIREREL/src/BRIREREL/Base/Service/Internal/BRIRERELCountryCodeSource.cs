/*
 * Lists where a country code came from: custom setting, GPS, SIM card, network, local cache, or
 * Unknown.
 */
namespace BRIREREL.Base.Service.Internal {
    public enum BRIRERELCountryCodeSource {
        Custom,       // 通过DJIService.SetCountryCode(countryCode)设置的
        GPS,          // GPS
        SIMCard,      // SIM卡
        Network,      // 当前网络TAC/IP段
        LocalCache,   // 上次读取缓存
        Unknown
    }
}
