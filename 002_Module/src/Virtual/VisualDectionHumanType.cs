namespace Virtual
{
    /// <summary>
    /// What the page asks the robot to detect ("type" of the "dection" message).
    /// </summary>
    public enum VisualDectionHumanType
    {
        Face,
        Human
    }
}
