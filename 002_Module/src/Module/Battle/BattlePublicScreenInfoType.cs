namespace Module.Battle
{
    /// <summary>
    /// The kinds of line on the battle's public screen; each shows in the cell "Cell" + value. Lines with
    /// one player's name come first (up to GetSkillD), lines with two names after. A skill picked up
    /// shares the one-name cells, a skill hit the two-name cells.
    /// </summary>
    public enum BattlePublicScreenInfoType
    {
        EBeAttackedA,
        EBeAttackedB,
        EBeAttackedC,
        EBeAttackedD,
        EKillNormalA,
        EKillNormalB,
        EKillNormalC,
        EKillNormalD,
        EKilledA,
        EKilledB,
        EKilledC,
        GetSkillA = EBeAttackedA,
        GetSkillB = EBeAttackedB,
        GetSkillC = EBeAttackedC,
        GetSkillD = EBeAttackedD,
        SkillAHit = EKillNormalA,
        SkillBHit = EKillNormalB,
        SkillCHit = EKillNormalC,
        SkillDHit = EKillNormalD
    }
}
