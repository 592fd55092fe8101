namespace Module.GimbalAndChassisCalibrate
{
    /// <summary>
    /// Calibration steps as bits of the robot's finish flag: bit n is the chassis side whose
    /// IMUCalibrationCurrSide value is n (31 covers the five sides); the gimbal lies outside it.
    /// </summary>
    public enum ECalibrateStepType
    {
        EStepChassisHorizontal = 1,
        EStepChassisFront = 2,
        EStepChassisBack = 4,
        EStepChassisLeft = 8,
        EStepChassisRight = 16,
        EStepGimbal = 32
    }
}
