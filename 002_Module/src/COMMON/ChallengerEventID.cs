/*
 * Names the six challenger-mode steps, numbered 0 to 5 in order.
 */
namespace COMMON
{
    public enum ChallengerEventID
    {
        StartChallengerMode,
        EndChallengerMode,
        ReadyAnimaEnd,
        EndGame,
        PlayReadyAnima,
        StartGame
    }
}
