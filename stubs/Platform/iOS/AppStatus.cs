// Stands in for the platform plug-in's iOS application state (BRIREREL.Native.iOS.AppStatus); no state is read by the program.
namespace BRIREREL.Native.iOS
{
    public enum AppStatus
    {
    }
}
