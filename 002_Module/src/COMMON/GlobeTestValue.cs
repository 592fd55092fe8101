namespace COMMON
{
    /// <summary>
    /// Values entered in the inner test tools and read by the pages they affect.
    /// </summary>
    public static class GlobeTestValue
    {
        public static string LabCustomUrlCode = "";

        public static string LabCustomUrlCourse = "";

        public static long SettingPageTestMileage = 0;

        public static long SettingPageTestDrivingTime = 0;
    }
}
