namespace BRIREREL.Base.Service.Internal {
    // 见djianalytics.h
    // CRITICAL 作为CrashReport存储
    public enum BRIRERELAnalyticsType {
        /// <summary>
        /// The values are sent to the native library as integers, so the order must stay fixed.
        /// </summary>
        Statistics,
        CrashReport,
        FirmwareLog, // 飞控日志
    }
}
