namespace Module.LAB
{
    /// <summary>
    /// The text widget's own functions, by the code the robot sends.
    /// </summary>
    public enum BRIRERELWidgetTextFunction
    {
        SetText = 128,
        SetTextColor,
        SetTextAlign,
        SetTextSize,
        SetBorderColor,
        SetBackgroundColor,
        SetBorderActive,
        SetBackgroundActive,
        AppendText
    }
}
