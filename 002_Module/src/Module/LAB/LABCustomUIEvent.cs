/*
 * Custom UI event names. AddWidgetToStage carries the widget and its stage, or null in place of
 * the stage when a stage itself is created.
 */
namespace Module.LAB
{
    public enum LABCustomUIEvent
    {
        CreateWidgetUI,
        AddWidgetToStage,
        BlockStopRunning,
        RobotIsConnect,
        FunctionEvent
    }
}
