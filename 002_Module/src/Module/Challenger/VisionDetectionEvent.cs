/*
 * Declares one vision detection event ID, VDEvent_ShowImage, value 0.
 */
namespace Module.Challenger
{
    public enum VisionDetectionEvent
    {
        VDEvent_ShowImage
    }
}
