/*
 * Settings module event keys; the single key has the value zero.
 */
namespace Module.Setting
{
    public enum SettingEventID
    {
        ShowTutorialPanel
    }
}
