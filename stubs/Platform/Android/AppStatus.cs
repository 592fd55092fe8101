// Stands in for the platform plug-in's Android application state (BRIREREL.Native.Android.AppStatus); no state is read by the program.
namespace BRIREREL.Native.Android
{
    public enum AppStatus
    {
    }
}
