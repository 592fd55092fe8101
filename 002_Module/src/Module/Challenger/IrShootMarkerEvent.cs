/*
 * Declares one IR shoot marker event ID, ShotTarget, value 0.
 */
namespace Module.Challenger
{
    public enum IrShootMarkerEvent
    {
        IrShootMarkerEventID_ShotTarget
    }
}
