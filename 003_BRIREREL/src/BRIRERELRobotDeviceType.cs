namespace BRIREREL
{
    /// <summary>
    /// Devices the robot reports in its working-device list. The four wheel ESCs carry their
    /// device numbers 0x314 to 0x317; the chassis is 0x100, the device bits (16-31) of its
    /// message IDs (0x0100xxxx).
    /// </summary>
    public enum BRIRERELRobotDeviceType
    {
        BRIREREL_ROBOT_DEVICE_TYPE_CHASSIS = 0x100,
        BRIREREL_ROBOT_DEVICE_TYPE_BATTERY = 2,
        BRIREREL_ROBOT_DEVICE_TYPE_ESC = 3,
        BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL = 4,
        BRIREREL_ROBOT_DEVICE_TYPE_IMU = 5,
        BRIREREL_ROBOT_DEVICE_TYPE_SERVO = 6,
        BRIREREL_ROBOT_DEVICE_TYPE_ARM = 7,
        BRIREREL_ROBOT_DEVICE_TYPE_GAIN_MODULE = 8,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_WAIST_ELECTRIC_MACHINERY = 9,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB = 10,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SERVO = 11,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_GIMBAL = 12,
        ROBOT_DEVICE_TOF = 13,
        WATER_GUN = 14,
        Claw = 15,
        RMADD_DELUXE_DEVICE = 16,
        RMADD_DELUXE_CAST_DEVICE = 17,
        ESC_WHEEL0 = 0x314,
        ESC_WHEEL1 = 0x315,
        ESC_WHEEL2 = 0x316,
        ESC_WHEEL3 = 0x317,
    }
}
