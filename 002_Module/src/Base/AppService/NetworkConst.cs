namespace Base.AppService
{
    /// <summary>
    /// Which environment of the web services the app talks to: false takes the release URLs (and keys), true
    /// the debug ones. The questionnaire service has its own switch.
    /// </summary>
    public static class NetworkConst
    {
        public static bool isDebug = false;

        public static bool isQuestionnaireDebug = false;
    }
}
