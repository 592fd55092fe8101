/*
 * Motor addressing event keys, numbered zero to three in declaration order.
 */
namespace Module.MotorAddress
{
    public enum MotorAddressEventID
    {
        SendAddressFlag,
        SendMotorTest,
        SendUnderpanControlMode,
        AddressProgress
    }
}
