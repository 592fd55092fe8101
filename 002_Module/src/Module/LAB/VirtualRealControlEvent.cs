/*
 * Start is sent on each running report from the robot, and Complete when it reports idle.
 */
namespace Module.LAB
{
    public enum VirtualRealControlEvent
    {
        Start,
        Complete
    }
}
