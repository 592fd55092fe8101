namespace Module.RobotFactory.System
{
    /// <summary>
    /// Factory switches shown by the robot factory page.
    /// </summary>
    public static class FactoryGlobalValue
    {
        public static bool isCrossActivate = false;
    }
}
