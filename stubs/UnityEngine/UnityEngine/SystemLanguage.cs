// Stand-in for UnityEngine.SystemLanguage (the language of the operating system).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10
    }
}
