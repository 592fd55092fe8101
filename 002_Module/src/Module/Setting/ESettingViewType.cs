namespace Module.Setting
{
    /// <summary>
    /// The pages of the settings view; the left bar's toggles give their index.
    /// </summary>
    public enum ESettingViewType
    {
        SettingView_Device,
        SettingView_Connect,
        SettingView_Display,
        SettingView_Control,
        SettingView_System,
        SettingView_Modules
    }
}
