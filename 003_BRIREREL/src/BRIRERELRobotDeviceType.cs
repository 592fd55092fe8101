namespace BRIREREL
{
    /// <summary>
    /// Devices the robot reports in its working-device list, by the device number that bits 16-31
    /// of their message IDs carry (the type in the high byte, the index in the low one): the chassis
    /// is 0x100 (0x0100xxxx), the four wheel ESCs 0x314 to 0x317.
    /// </summary>
    public enum BRIRERELRobotDeviceType
    {
        BRIREREL_ROBOT_DEVICE_TYPE_CHASSIS = 0x100,
        BRIREREL_ROBOT_DEVICE_TYPE_BATTERY = 0x200,
        BRIREREL_ROBOT_DEVICE_TYPE_ESC = 0x300,
        BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL = 0x400,
        BRIREREL_ROBOT_DEVICE_TYPE_IMU = 0x500,
        BRIREREL_ROBOT_DEVICE_TYPE_SERVO = 0x600,
        BRIREREL_ROBOT_DEVICE_TYPE_ARM = 0x700,
        BRIREREL_ROBOT_DEVICE_TYPE_GAIN_MODULE = 0x800,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_WAIST_ELECTRIC_MACHINERY = 0x900,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB = 0xA00,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SERVO = 0xB00,
        BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_GIMBAL = 0xC00,
        ROBOT_DEVICE_TOF = 0xD00,
        WATER_GUN = 0x1700,
        Claw = 0xF00,
        RMADD_DELUXE_DEVICE = 0x1000,
        RMADD_DELUXE_CAST_DEVICE = 0x1100,
        // No code names it, but RealController files each reported message under its device in a dictionary built
        // from these members: the compass's messages (0x18008001, 0x18009001, which the message center hides) need it.
        BRIREREL_ROBOT_DEVICE_TYPE_COMPASS = 0x1800,
        ESC_WHEEL0 = 0x314,
        ESC_WHEEL1 = 0x315,
        ESC_WHEEL2 = 0x316,
        ESC_WHEEL3 = 0x317,
    }
}
