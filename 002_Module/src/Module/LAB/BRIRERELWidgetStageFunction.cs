namespace Module.LAB
{
    /// <summary>
    /// The stage's own function, by the code the robot sends: AddWidget(type, index) shows that
    /// widget on the stage.
    /// </summary>
    public enum BRIRERELWidgetStageFunction
    {
        AddWidget = 128
    }
}
