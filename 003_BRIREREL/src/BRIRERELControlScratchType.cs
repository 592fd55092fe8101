/*
 * Program control actions: start is 0 and the default, cancel is 1, delete is 2.
 */
namespace BRIREREL
{
    public enum BRIRERELControlScratchType
    {
        kStart = 0,
        kCancel = 1,
        DeleteFile = 2,
    }
}
