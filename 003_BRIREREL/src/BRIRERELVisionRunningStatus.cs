/*
 * Four statuses numbered 0 to 3, with NONE as default 0.
 */
namespace BRIREREL
{
    public enum BRIRERELVisionRunningStatus
    {
        NONE = 0,
        DETECT = 1,
        PENDING = 2,
        TRACKING = 3,
    }
}
