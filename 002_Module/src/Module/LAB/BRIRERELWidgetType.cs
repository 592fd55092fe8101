namespace Module.LAB
{
    /// <summary>
    /// Kinds of widget a robot program can put on screen, by the number the robot sends. The
    /// prefab of each is "CustomUIWidget/Widget" + its name.
    /// </summary>
    public enum BRIRERELWidgetType
    {
        Stage,
        Button,
        Toggle,
        Slider,
        DropDown,
        Text,
        InputField,
        JoyStick
    }
}
