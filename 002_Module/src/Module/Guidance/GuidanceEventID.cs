/*
 * Four guidance event IDs, numbered from 0 in declaration order.
 */
namespace Module.Guidance
{
    public enum GuidanceEventID
    {
        EventID_UI2GuidanceActive,
        EventID_UI2GuidanceState,
        EventID_GuidanceFailure,
        EventID_GuidanceStartStep
    }
}
