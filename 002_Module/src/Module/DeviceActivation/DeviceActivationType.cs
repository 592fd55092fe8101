namespace Module.DeviceActivation
{
    /// <summary>
    /// What Event_DeviceActivationInfo announces; SystemDeviceActivation sends it as the number 0.
    /// </summary>
    public enum DeviceActivationType
    {
        DeviceActivation = 0
    }
}
