namespace Module.Account
{
    /// <summary>
    /// The learner statistics kept per account; each name is the scoreType the score service uses.
    /// </summary>
    public enum UserGrowthDataType
    {
        DrivingMileage,
        DrivingDuration,
        WriteCodeLineNumber,
        CodeDuration,
        MasterRoadCompleteLevel,
        ChallengeTargetPracticeScore
    }
}
