/*
 * Its one member is 1, so the default value 0 is unnamed.
 */
namespace BRIREREL
{
    public enum BRIRERELTaskType
    {
        kUnderpanControlModeTaskId = 1,
    }
}
