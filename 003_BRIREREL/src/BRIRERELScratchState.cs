/*
 * Run states numbered 0 to 5, where 0 is the idle state.
 */
namespace BRIREREL
{
    public enum BRIRERELScratchState
    {
        BRIREREL_SCRATCH_RUN_STATE_IDLE = 0,
        Running = 1,
        Connecting = 2,
        UploadingScritpProject = 3,
        CustomSkillRunning = 4,
        OfflineSkillRunning = 5,
    }
}
