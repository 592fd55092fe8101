/*
 * Event IDs in Module.SinglePlayer. None has an explicit value, so they number from 0 in order:
 * Event_RobotAutoFollowStateChange is 0 and Event_UI2ManualSafety is 18. Inserting or moving a
 * member renumbers the ones after it.
 */
namespace Module.SinglePlayer
{
    public enum SPEventID
    {
        Event_RobotAutoFollowStateChange,
        Event_UI2RobotCameraDigitalZoom,
        Event_UI2RobotCustomSkill,
        Event_UI2AutoFollow,
        Event_RobotBuff,
        Event_StateReady,
        Event_BloodEnable,
        Event_AssistedDrivingEnable,
        Event_StatePlay,
        Event_UIControl,
        Event_UIVisionDistance,
        Event_UIEnd,
        Event_RobotRevied,
        Event_UI2RobotCameraMode,
        Event_UI2RobotControlClaw,
        Event_UI2Pause,
        Event_RobotPickUpTrackingTargetFaile,
        Event_CloseAutoFollow,
        Event_UI2ManualSafety
    }
}
