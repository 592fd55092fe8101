/*
 * Robot factory event keys; the single key has the value zero.
 */
namespace Module.RobotFactory.System
{
    public enum FactoryEventID
    {
        Event_CrossActivateResult
    }
}
