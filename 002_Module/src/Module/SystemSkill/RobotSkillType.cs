namespace Module.SystemSkill
{
    /// <summary>
    /// Buff IDs the robot reports for its skills. 1600 is on while a custom program runs on the robot.
    /// </summary>
    public enum RobotSkillType
    {
        CustomSkill = 1600
    }
}
