/*
 * Declares one inner tools event ID, ITEventID_Oscillosco, value 0.
 */
namespace Module.InnerTools
{
    public enum InnerToolsEventID
    {
        ITEventID_Oscillosco
    }
}
