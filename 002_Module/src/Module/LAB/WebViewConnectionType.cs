namespace Module.LAB
{
    /// <summary>
    /// How the robot is linked, as told to the lab pages: 0 is no link; 1 (router) and 2 (direct)
    /// are the link modes, cast from their numbers.
    /// </summary>
    public enum WebViewConnectionType
    {
        ConnectionLost = 0
    }
}
