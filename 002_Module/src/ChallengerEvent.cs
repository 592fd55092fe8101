/// <summary>
/// Event id type with a single member, ChallengerEventID_Target, equal to 0.
/// </summary>
public enum ChallengerEvent
{
	ChallengerEventID_Target
}
