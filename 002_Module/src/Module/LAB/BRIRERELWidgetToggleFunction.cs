namespace Module.LAB
{
    /// <summary>
    /// The toggle widget's own functions, by the code the robot sends.
    /// </summary>
    public enum BRIRERELWidgetToggleFunction
    {
        SetText = 128,
        SetTextColor,
        SetTextAlign,
        SetTextSize,
        SetBackgroundColor,
        SetCheckmarkColor,
        SetIsOn
    }
}
