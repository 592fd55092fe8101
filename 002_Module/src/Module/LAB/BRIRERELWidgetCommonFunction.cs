namespace Module.LAB
{
    /// <summary>
    /// Functions every widget has, by the code the robot sends (below 128; a widget's own
    /// functions start at 128).
    /// </summary>
    public enum BRIRERELWidgetCommonFunction
    {
        Create,
        Destory,
        SetActive,
        SetName,
        SetPosition,
        SetSize,
        SetRotation,
        SetPivot,
        SetOrder
    }
}
