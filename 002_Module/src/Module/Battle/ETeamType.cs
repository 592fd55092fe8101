namespace Module.Battle
{
    /// <summary>
    /// The team of a seat in the team room: the referee (judge) seat has no team, red is team 0 and
    /// blue team 1.
    /// </summary>
    public enum ETeamType
    {
        EJudge = -1,
        ERed = 0,
        EBlue = 1
    }
}
