/*
 * Defines the catalogue of keys for the device and its accessories. Each member carries a
 * KeyProperty attribute that pairs a numeric key code with the parameter-value type the key
 * carries and the access kinds it allows. A key code is a group prefix in the top byte ORed with
 * an index inside that group: 0x04000000 | 9 yields 0x04000009, which is group 4, index 9. The
 * first two keys use prefix 0 and plain codes 1 and 2. The enum's own integer values are separate
 * from these codes and follow declaration order from BRIRERELKeyNone = 0, so adding a member in
 * the middle shifts the enum value of every later member but changes no attribute code.
 */
namespace BRIREREL
{
    /// <summary>
    /// Apart from BRIRERELKeyNone and the final count member, every member carries exactly one
    /// KeyProperty attribute, so a key's code, parameter type and access kinds all sit in one
    /// place. The compiler checks neither that codes are unique nor that an index stays below
    /// 0x01000000, where it would spill into the prefix byte. Whoever adds a key must keep both
    /// rules by hand. Groups are declared in the order 0x01 to 0x06, then 0x0B, 0x0C, 0x08, 0x10,
    /// 0x07, 0x09, 0x0A, 0x12, 0x0D, 0x0E, 0x0F, 0x11 and 0x13 to 0x15, so declaration order does
    /// not follow code order.
    /// </summary>
    public enum BRIRERELKeys
    {
        /// <summary>
        /// Zero is also default(BRIRERELKeys), so an unassigned field of this enum type, or a cast
        /// from 0, lands on this member. It has no attribute, which means it has no key code,
        /// parameter type or access kind attached.
        /// </summary>
        BRIRERELKeyNone = 0,
        /// <summary>
        /// Param: Long
        /// Product test flag
        /// </summary>
        [KeyProperty(1, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELProductTest,
        /// <summary>
        /// Param: Product
        /// Product type
        /// </summary>
        [KeyProperty(2, typeof(BRIRERELProductParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELProductType,
        /// <summary>
        /// Param: Bool
        /// Camera is connected/not connected            
        /// </summary>
        [KeyProperty(0x01000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraConnection,
        /// <summary>
        /// Param: String
        /// Firmware version
        /// </summary>
        [KeyProperty(0x01000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraFirmwareVersion,
        /// <summary>
        /// Param: void
        /// Shoot a photo
        /// </summary>
        [KeyProperty(0x01000000 | 3, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELCameraStartShootPhoto,
        /// <summary>
        /// Param: Bool
        /// Camera is shooting a photo
        /// </summary>
        [KeyProperty(0x01000000 | 4, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraIsShootingPhoto,
        /// <summary>
        /// Param: Long
        /// 
        /// Photo size setting
        /// 0: RatioMode16_9
        /// 1: RatioMode4_3
        /// </summary>
        [KeyProperty(0x01000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraPhotoSize,
        /// <summary>
        /// Param: void
        /// Start recording video
        /// </summary>
        [KeyProperty(0x01000000 | 6, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELCameraStartRecordVideo,
        /// <summary>
        /// Param: void
        /// Stop recording video
        /// </summary>
        [KeyProperty(0x01000000 | 7, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELCameraStopRecordVideo,
        /// <summary>
        /// Param: Bool
        /// Camera is recording video
        /// </summary>
        [KeyProperty(0x01000000 | 8, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraIsRecording,
        /// <summary>
        /// Param: Long
        /// Current video recording time in seconds
        /// </summary>
        [KeyProperty(0x01000000 | 9, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraCurrentRecordingTimeInSeconds,
        /// <summary>
        /// Param: Long
        /// 
        /// Video format
        /// 
        ///     Enum
        /// 0: VideoFormat_720P_30FPS
        /// 1: VideoFormat_720P_60FPS
        /// 2: VideoFormat_1080P_30FPS
        /// </summary>
        [KeyProperty(0x01000000 | 10, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraVideoFormat,
        /// <summary>
        /// Param: Long
        /// 
        /// Camera mode, camera mode determines the functions provided by camera. The camera is initialized to the default camera mode at start.
        /// 
        ///     Enum
        /// 0: CameraMode_Record: In record mode, video recording and video playback functions are available. In this mode, you can set video format and White Balance. Photo shooting is disabled in this mode.
        /// 1: CameraMode_Shoot_Photo: In shooting mode, photo shooting function is available. This mode is not supported in the current version of BRIREREL Mobile SDK.
        /// 2: CameraMode_Playback: In playback mode, photo and video playback functions as well as photo and video deletion functions are available.
        /// 3: CameraMode_Unknown: Unknown camera mode.
        /// 4: CameraMode_None: In none mode, no function is available. In this mode, you can only switch mode to CameraMode_Record or CameraMode_Playback. No function is available for this mode.
        /// 5: CameraMode_TestMode: In test mode, camera tests can be performed. No function is available for this mode.
        /// 6: CameraMode_Download: Download mode.
        /// </summary>
        [KeyProperty(0x01000000 | 11, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraMode,
        /// <summary>
        /// Param: Long
        /// 
        /// Digital zoom factor
        /// </summary>
        [KeyProperty(0x01000000 | 12, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraDigitalZoomFactor,
        /// <summary>
        /// Param: Long
        /// 
        /// Anti-flicker mode
        /// 
        ///     Enum
        /// 0: AntiFlickerMode50Hz
        /// 1: AntiFlickerMode60Hz
        /// </summary>
        [KeyProperty(0x01000000 | 13, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraAntiFlicker,
        /// <summary>
        /// Param: Long
        /// 
        /// Switches to main or secondary camera. A param of value 0 switches to the main camera while a param of value 1 switches to the secondary camera.
        /// </summary>
        [KeyProperty(0x01000000 | 14, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELCameraSwitch,
        /// <summary>
        /// Param: Long
        /// 
        /// The index of the camera currently used. Value of 0 indicates the main camera while a value of 1 indicates the secondary camera.
        /// </summary>
        [KeyProperty(0x01000000 | 15, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraCurrentCameraIndex,
        /// <summary>
        /// Param: Bool
        /// 
        /// If current camera's model has a main camera.
        /// </summary>
        [KeyProperty(0x01000000 | 16, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraHasMainCamera,
        /// <summary>
        /// Param: Bool
        /// 
        /// If current camera's model has a secondary camera.
        /// </summary>
        [KeyProperty(0x01000000 | 17, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraHasSecondaryCamera,
        /// <summary>
        /// Param: void
        /// Format SD card
        /// </summary>
        [KeyProperty(0x01000000 | 18, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELCameraFormatSDCard,
        /// <summary>
        /// Param: Bool
        /// SD card is formatting
        /// </summary>
        [KeyProperty(0x01000000 | 19, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardIsFormatting,
        /// <summary>
        /// Param: Bool
        /// SD card is full
        /// </summary>
        [KeyProperty(0x01000000 | 20, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardIsFull,
        /// <summary>
        /// Param: Bool
        /// SD card is encountered with an error
        /// </summary>
        [KeyProperty(0x01000000 | 21, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardHasError,
        /// <summary>
        /// Param: Bool
        /// SD card is inserted
        /// </summary>
        [KeyProperty(0x01000000 | 22, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardIsInserted,
        /// <summary>
        /// Param: Long
        /// SD card's total space
        /// </summary>
        [KeyProperty(0x01000000 | 23, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardTotalSpaceInMB,
        /// <summary>
        /// Param: Long
        /// SD card's remaing space
        /// </summary>
        [KeyProperty(0x01000000 | 24, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardRemaingSpaceInMB,
        /// <summary>
        /// Param: Long
        /// Available photo count
        /// </summary>
        [KeyProperty(0x01000000 | 25, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardAvailablePhotoCount,
        /// <summary>
        /// Param: Long
        /// Available recording time in seconds
        /// </summary>
        [KeyProperty(0x01000000 | 26, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraSDCardAvailableRecordingTimeInSeconds,
        /// <summary>
        /// Param: Bool
        /// Camera's clock has been synced with current platform
        /// </summary>
        [KeyProperty(0x01000000 | 27, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELCameraIsTimeSynced,
        /// <summary>
        /// Param: CameraDateParamValue
        /// 
        /// Camera's date set as year, month and day.
        /// </summary>
        [KeyProperty(0x01000000 | 28, typeof(BRIRERELCameraDateParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELCameraDate,
        /// <summary>
        /// Param: Float
        /// Video transmission rate
        /// </summary>
        [KeyProperty(0x01000000 | 29, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELCameraVideoTransRate,
        /// <summary>
        /// Param: void
        /// Request I-Frame
        /// </summary>
        [KeyProperty(0x01000000 | 30, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELCameraRequestIFrame,
        /// <summary>
        /// Param: Bool
        /// Enable/disable anti-Larsen algorithm
        /// </summary>
        [KeyProperty(0x01000000 | 31, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELCameraAntiLarsenAlgorithmEnable,

        /// <summary>
        /// Param: Bool
        /// MainController is connected/not connected
        /// </summary>
        [KeyProperty(0x02000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerConnection,
        /// <summary>
        /// Param: String
        /// Firmware version
        /// </summary>
        [KeyProperty(0x02000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerFirmwareVersion,
        /// <summary>
        /// Param: String
        /// Bootloader version
        /// </summary>
        [KeyProperty(0x02000000 | 3, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerLoaderVersion,
        /// <summary>
        /// Param: BRIRERELRealControlParam
        /// 
        /// Sets control stick data R for control stick calibration.
        /// </summary>
        [KeyProperty(0x02000000 | 4, typeof(BRIRERELRealControlParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELMainControllerVirtualStick,
        /// <summary>
        /// Param: Long
        /// 
        /// Sets the mode of gimbal control stick. 0: CachePoint; 1:CutPoints; 2: AbsoluteControl; 3: RelativeControl.
        /// </summary>
        [KeyProperty(0x02000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerVirtualStickEnabled,
        /// <summary>
        /// Param: Long
        /// 
        /// Sets the chassis' speed mode.
        /// </summary>
        [KeyProperty(0x02000000 | 6, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerChassisSpeedMode,
        /// <summary>
        /// Param: Long
        /// 
        /// Sets the chassis' follow mode.
        /// </summary>
        [KeyProperty(0x02000000 | 7, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerChassisFollowMode,
        /// <summary>
        /// Param: Long
        /// 
        /// Sets the chassis' car control mode.
        /// </summary>
        [KeyProperty(0x02000000 | 8, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerChassisCarControlMode,
        /// <summary>
        /// Param: Long
        /// 
        /// Main controller recording state setting operation.
        /// </summary>
        [KeyProperty(0x02000000 | 9, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerRecordState,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 10, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerGetRecordSetting,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 11, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSetRecordSetting,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 12, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerPlayRecordAttr,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 13, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerGetPlayRecordSetting,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 14, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSetPlayRecordSetting,
        /// <summary>
        /// Param: Float
        /// 
        /// Set and get the parameters of MCU, MaxSpeedForward, MaxSpeedBackward, MaxSpeedLateral are not available now.
        /// </summary>
        [KeyProperty(0x02000000 | 15, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedForward,
        /// <summary>
        /// Param: Float
        /// 
        /// Set and get the parameters of MCU, MaxSpeedForward, MaxSpeedBackward, MaxSpeedLateral are not available now.
        /// </summary>
        [KeyProperty(0x02000000 | 16, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedBackward,
        /// <summary>
        /// Param: Float
        /// 
        /// Set and get the parameters of MCU, MaxSpeedForward, MaxSpeedBackward, MaxSpeedLateral
        /// are not available now.
        /// </summary>
        [KeyProperty(0x02000000 | 17, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedLateral,
        /// <summary>
        /// Param: Float
        /// </summary>
        [KeyProperty(0x02000000 | 18, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopeY,
        /// <summary>
        /// Param: Float
        /// </summary>
        [KeyProperty(0x02000000 | 19, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopeX,
        /// <summary>
        /// Param: Float
        /// </summary>
        [KeyProperty(0x02000000 | 20, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopeBreakY,
        /// <summary>
        /// Param: Float
        /// </summary>
        [KeyProperty(0x02000000 | 21, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopeBreakX,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 22, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedForwardConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 23, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedBackwardConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 24, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerMaxSpeedLateralConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 25, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopSpeedYConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 26, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopSpeedXConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 27, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopBreakYConfig,
        /// <summary>
        /// Param: MCConfig
        /// </summary>
        [KeyProperty(0x02000000 | 28, typeof(DJIMCConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerSlopBreakXConfig,
        /// <summary>
        /// Param: ChassisPosition
        /// 
        /// Sets whether to clear the odometer of chassis.
        /// </summary>
        [KeyProperty(0x02000000 | 29, typeof(BRIRERELChassisPositionParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELMainControllerChassisPosition,
        /// <summary>
        /// Param: ChassisWheelSpeed
        /// </summary>
        [KeyProperty(0x02000000 | 30, typeof(BRIRERELChassisWheelSpeedParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerWheelSpeed,
        /// <summary>
        /// Param: EscEncodingStatus
        /// </summary>
        [KeyProperty(0x02000000 | 31, typeof(BRIRERELEscEncodingStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerEscEncodingStatus,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 32, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterMainControllerEscEncodeFlag,
        /// <summary>
        /// Param: void
        /// 
        /// Starts IMU calibration.
        /// </summary>
        [KeyProperty(0x02000000 | 33, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterMainControllerStartIMUCalibration,
        /// <summary>
        /// Param: IMUCalibrateStatusParamValue
        /// </summary>
        [KeyProperty(0x02000000 | 34, typeof(DJIIMUCalibrateStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerIMUCalibrationState,
        /// <summary>
        /// Param: IMUCalibrateCurrSideParamValue
        /// </summary>
        [KeyProperty(0x02000000 | 35, typeof(DJIIMUCalibrateCurrSideParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerIMUCalibrationCurrSide,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 36, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerIMUCalibrationProgress,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 37, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerIMUCalibrationFailCode,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x02000000 | 38, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag,
        /// <summary>
        /// Param: void
        /// 
        /// Stops IMU calibration.
        /// </summary>
        [KeyProperty(0x02000000 | 39, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterMainControllerStopIMUCalibration,
        /// <summary>
        /// Param: ChassisMode
        /// 
        /// Gets current chassis mode.
        /// </summary>
        [KeyProperty(0x02000000 | 40, typeof(BRIRERELChassisModeParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterChassisMode,
        /// <summary>
        /// Param: ChassisSpeed
        /// 
        /// Gets current chassis speed.
        /// </summary>
        [KeyProperty(0x02000000 | 41, typeof(RMRobomasterChassisSpeedParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterChassisSpeed,
        /// <summary>
        /// Param: Void
        /// 
        /// Subscribe to the chassis speed through chassis position push        
        /// </summary>
        [KeyProperty(0x02000000 | 42, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterOpenChassisSpeedUpdates,
        /// <summary>
        /// Param: Void
        /// 
        /// Unsubscribe to the chassis speed through chassis position push        
        /// </summary>
        [KeyProperty(0x02000000 | 43, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterCloseChassisSpeedUpdates,

        /// <summary>
        /// 0x02000000 | 44 gives 0x0200002C, or 33554476 in decimal. The value is a three-component
        /// float vector, and the key is declared Read only, so no write or action is attached to a
        /// relative position here.
        /// </summary>
        [KeyProperty(0x02000000 | 44, typeof(BRIRERELVector3DFloatParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterMainControllerRelativePosition,

        /// <summary>
        /// An arm-related key kept under the main-controller prefix at index 45, apart from the arm
        /// group at 0x11000000. It is declared both readable and writable, so the same parameter
        /// type serves reads and writes.
        /// </summary>
        [KeyProperty(0x02000000 | 45, typeof(BRIRERELArmServoIDParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELMainControllerArmServoID,
        /// <summary>
        /// This key uses the same parameter type as BRIRERELRobomasterSystemAddressing under the
        /// 0x05000000 prefix. Each key still has its own distinct code because the prefixes differ.
        /// </summary>
        [KeyProperty(0x02000000 | 46, typeof(BRIRERELAddressingParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELMainControllerServoAddressing,

        /// <summary>
        /// Param: Bool
        /// </summary>
        [KeyProperty(0x03000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRemoteControllerConnection,

        /// <summary>
        /// Param: Bool
        /// </summary>
        [KeyProperty(0x04000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalConnection,
        /// <summary>
        /// Param: String
        /// </summary>
        [KeyProperty(0x04000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalESCFirmwareVersion,
        /// <summary>
        /// Param: String
        /// </summary>
        [KeyProperty(0x04000000 | 3, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalFirmwareVersion,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x04000000 | 4, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELGimbalWorkMode,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x04000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELGimbalControlMode,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x04000000 | 6, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalResetPosition,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x04000000 | 7, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalResetPositionState,
        /// <summary>
        /// Param: Long
        /// </summary>
        [KeyProperty(0x04000000 | 8, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalCalibration,

        /// <summary>
        /// Param: GimbalSpeedRotationParam
        /// </summary>
        [KeyProperty(0x04000000 | 9, typeof(BRIRERELGimbalSpeedRotationParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalSpeedRotation,
        /// <summary>
        /// Param: Bool
        /// </summary>
        [KeyProperty(0x04000000 | 10, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELGimbalSpeedRotationEnabled,
        /// <summary>
        /// Param: GimbalAngleRotationParam
        /// </summary>
        [KeyProperty(0x04000000 | 11, typeof(BRIRERELGimbalAngleRotationParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalAngleIncrementRotation,

        /// <summary>
        /// Param: GimbalAngleRotationParam
        /// </summary>
        [KeyProperty(0x04000000 | 12, typeof(BRIRERELGimbalAngleRotationParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalAngleFrontYawRotation,
        /// <summary>
        /// Param: GimbalAngleRotationParam
        /// </summary>
        [KeyProperty(0x04000000 | 13, typeof(BRIRERELGimbalAngleRotationParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalAngleFrontPitchRotation,
        /// <summary>
        /// Param: GimbalAttitudeParam
        /// </summary>
        [KeyProperty(0x04000000 | 14, typeof(BRIRERELGimbalAttitudeParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalAttitude,
        /// <summary>
        /// Param: Void
        /// Self-calibrate
        /// </summary>
        [KeyProperty(0x04000000 | 15, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalAutoCalibrate,
        /// <summary>
        /// Param: GimbalCalibrateStatus
        /// Status of self-calibration
        /// </summary>
        [KeyProperty(0x04000000 | 16, typeof(BRIRERELGimbalCalibrateStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalCalibrationStatus,
        /// <summary>
        /// Param: Long
        /// Self-calibrate progress
        /// </summary>
        [KeyProperty(0x04000000 | 17, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalCalibrationProgress,
        /// <summary>
        /// Param: Void
        /// 
        /// Subscribe to the gimbal attitude through gimbal attitude push        
        /// </summary>
        [KeyProperty(0x04000000 | 18, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalOpenAttitudeUpdates,
        /// <summary>
        /// Param: Void
        /// 
        /// Unsubscribe to the gimbal attitude through gimbal attitude push        
        /// </summary>
        [KeyProperty(0x04000000 | 19, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELGimbalCloseAttitudeUpdates,
        /// <summary>
        /// Param: Bool
        /// 
        /// System is connected/not connected            
        /// </summary>
        [KeyProperty(0x05000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemConnection,
        /// <summary>
        /// Param: String
        /// Firmware version
        /// </summary>
        [KeyProperty(0x05000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemFirmwareVersion,
        /// <summary>
        /// Param: String
        /// Firmware version
        /// </summary>
        [KeyProperty(0x05000000 | 3, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemCANFirmwareVersion,
        /// <summary>
        /// Param: String
        /// Firmware version
        /// </summary>
        [KeyProperty(0x05000000 | 4, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchFirmwareVersion,
        /// <summary>
        /// Param: String
        /// 
        /// Host serial number
        /// </summary>
        [KeyProperty(0x05000000 | 5, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemSerialNumber,
        /// <summary>
        /// Param: AbilitiesAttack
        /// 
        /// Sets our team (when the players are in the competition field, they need to set who they attacked; if no one attacked it, both sides should use the same setting.            
        /// </summary>
        [KeyProperty(0x05000000 | 6, typeof(BRIRERELAbilitiesAttackParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemAbilitiesAttack,
        /// <summary>
        /// Param: AbilitiesAttack
        /// 
        /// Gets who attacked us (when the players are in the competition field, they need to set who they attacked; if no one attacked it, both sides should use the same setting.            
        /// </summary>
        [KeyProperty(0x05000000 | 7, typeof(BRIRERELAbilitiesAttackParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemUnderAbilitiesAttack,
        /// <summary>
        /// Param: Void            
        /// </summary>
        [KeyProperty(0x05000000 | 8, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemKill,
        /// <summary>
        /// Param: Long
        /// 
        /// Resets blood, after using, our own heating and beads are also reset, generally only in the training mode with experiment path. Will prohibit throwing life pills during the competition, there are rules violations after found.        
        /// </summary>
        [KeyProperty(0x05000000 | 9, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemRevive,
        /// <summary>
        /// Param: String
        /// 
        /// Number sent by 1860 loop ACK            
        /// </summary>
        [KeyProperty(0x05000000 | 10, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemGet1860LinkAck,
        /// <summary>
        /// Param: String
        /// 
        /// Number sent by the main loop of the control and receiving response            
        /// </summary>
        [KeyProperty(0x05000000 | 11, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELMainControllerGetLinkAck,
        /// <summary>
        /// Param: String
        /// 
        /// Holder gets loop number of ACK        
        /// </summary>
        [KeyProperty(0x05000000 | 12, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELGimbalGetLinkAck,
        /// <summary>
        /// Param:UI Config Role
        /// 
        /// Gets role config
        /// </summary>
        [KeyProperty(0x05000000 | 13, typeof(BRIRERELGameRoleConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemGameRoleConfig,
        /// <summary>
        /// Param:UI Config Color
        /// 
        /// Gets color config
        /// </summary>
        [KeyProperty(0x05000000 | 14, typeof(BRIRERELGameColorConfigParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemGameColorConfig,
        //专用
        /// <summary>
        /// Param: Void            
        /// </summary>
        [KeyProperty(0x05000000 | 15, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemGameStart,
        /// <summary>
        /// Ending a game is an Action that carries a Long value, while starting one at index 15
        /// takes void. Its code is 0x05000000 | 16 = 0x05000010, which is 83886096.
        /// </summary>
        [KeyProperty(0x05000000 | 16, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemGameEnd,
        /// <summary>
        /// A read-only string under the system prefix at index 17, or 0x05000011. It is not
        /// writable, so the declaration gives no way to set this log text through the key.
        /// </summary>
        [KeyProperty(0x05000000 | 17, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemDebugLog,
        /// <summary>
        /// A Bool flag that is both readable and writable, so the same key both reports the sound
        /// setting and changes it. Code 0x05000012.
        /// </summary>
        [KeyProperty(0x05000000 | 18, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSoundEnabled,
        /// <summary>
        /// The left and right headlight keys are a pair at indices 19 and 20, each a Long that is
        /// both readable and writable. They differ only in index, so a brightness written to one
        /// key does not touch the other.
        /// </summary>
        [KeyProperty(0x05000000 | 19, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemLeftHeadlightBrightness,
        /// <summary>
        /// The right-hand twin of the key above, at 0x05000000 | 20 = 0x05000014. Apart from the
        /// index, its parameter type and access kinds match the left headlight key.
        /// </summary>
        [KeyProperty(0x05000000 | 20, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemRightHeadlightBrightness,
        /// <summary>
        /// Write-only, with the same LED colour parameter type as the LED colour keys in the 0x13,
        /// 0x14 and 0x15 groups. Each of those keys is also Write-only, so no colour is declared as
        /// readable back.
        /// </summary>
        [KeyProperty(0x05000000 | 21, typeof(DJILEDColorParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemLEDColor,
        //Scratch
        [KeyProperty(0x05000000 | 22, typeof(BRIRERELUploadScratchParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemUploadScratch,
        /// <summary>
        /// Sits beside the plain upload at index 22 but has its own parameter type for FTP
        /// transfer. Both uploads are declared Write rather than Action, even though a transfer
        /// starts work on the device.
        /// </summary>
        [KeyProperty(0x05000000 | 23, typeof(BRIRERELUploadScratchByFTPParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemUploadScratchByFTP,
        /// <summary>
        /// Uninstalling takes only a Long value, while installing at index 25 takes a dedicated
        /// parameter type. A caller must therefore build different payloads for the two directions.
        /// </summary>
        [KeyProperty(0x05000000 | 24, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemUninstallScratchSkill,
        /// <summary>
        /// An Action with its own install parameter type at 0x05000019, which is 83886105. It is
        /// the counterpart of the Long-valued uninstall key just above.
        /// </summary>
        [KeyProperty(0x05000000 | 25, typeof(BRIRERELInstallScratchSkillParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemInstallScratchSkill,
        /// <summary>
        /// The inquiry at index 26 and its Ack at index 27 form a pair, and the same pattern
        /// repeats for resources at indices 28 and 29. All four keys are declared Write-only, so
        /// even the Ack keys are written rather than read.
        /// </summary>
        [KeyProperty(0x05000000 | 26, typeof(BRIRERELInquiryDspMd5ParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemInquiryDspMd5,
        /// <summary>
        /// The Ack half of the first MD5 pair, at 0x0500001B. Each half has its own parameter type,
        /// so a request value cannot be reused as an acknowledgement value.
        /// </summary>
        [KeyProperty(0x05000000 | 27, typeof(BRIRERELInquiryDspMd5AckParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemInquiryDspMd5Ack,
        /// <summary>
        /// Resource variant of the MD5 inquiry, at 0x05000000 | 28 = 0x0500001C. Like the plain
        /// inquiry, it is Write-only.
        /// </summary>
        [KeyProperty(0x05000000 | 28, typeof(BRIRERELInquiryDspResourceMd5ParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemInquiryDspResourceMd5,
        /// <summary>
        /// Closes the resource MD5 pair at index 29, with its own Ack parameter type and Write-only
        /// access.
        /// </summary>
        [KeyProperty(0x05000000 | 29, typeof(BRIRERELInquiryDspResourceMd5AckParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemInquiryDspResourceMd5Ack,
        /// <summary>
        /// Launching and stopping a single-player custom skill are Long-valued Actions at indices
        /// 30 and 31. The multi-player counterparts follow the same shape at indices 48 and 49.
        /// </summary>
        [KeyProperty(0x05000000 | 30, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemLaunchSinglePlayerCustomSkill,
        /// <summary>
        /// The stop key at 0x0500001F mirrors the launch key above, with the same Long parameter
        /// type and Action access.
        /// </summary>
        [KeyProperty(0x05000000 | 31, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemStopSinglePlayerCustomSkill,
        /// <summary>
        /// Scratch control is an Action with its own parameter type. The resulting state is read
        /// through separate keys: state at index 33, callback at index 34 and execute state at
        /// index 56.
        /// </summary>
        [KeyProperty(0x05000000 | 32, typeof(BRIRERELControlScratchParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemControlScratch,
        /// <summary>
        /// Read-only state at 0x05000021, or 83886113. It has a parameter type distinct from the
        /// execute state at index 56, so the two are not interchangeable.
        /// </summary>
        [KeyProperty(0x05000000 | 33, typeof(BRIRERELScratchStateParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchState,
        /// <summary>
        /// A read-only callback value at index 34, with its own parameter type. Nothing in the
        /// declaration allows writing it.
        /// </summary>
        [KeyProperty(0x05000000 | 34, typeof(BRIRERELScratchCallbackParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchCallback,
        /// <summary>
        /// A position that is both readable and writable, with its own parameter type. The sight
        /// bead position at index 58 is a separate key with a different type.
        /// </summary>
        [KeyProperty(0x05000000 | 35, typeof(BRIRERELForesightPositionParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemForesightPosition,
        /// <summary>
        /// Declared Read only, so log files arrive as the read value of a parameter type made for
        /// log-file lists, not as the result of an Action.
        /// </summary>
        [KeyProperty(0x05000000 | 36, typeof(BRIRERELRobomasterLogFilesParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemPullLogFiles,
        /// <summary>
        /// Current and total HP are Float values, readable and writable, at indices 37 and 38. The
        /// bullet counts at indices 39 and 40 use Long instead, so the two kinds of counter are not
        /// stored alike.
        /// </summary>
        [KeyProperty(0x05000000 | 37, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemCurrentHP,
        /// <summary>
        /// The total HP at 0x05000026, paired with current HP just above. The enum states no rule
        /// tying the two values together, for example that the current value must not exceed the
        /// total.
        /// </summary>
        [KeyProperty(0x05000000 | 38, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemTotalHP,
        /// <summary>
        /// The current bullet count is a Long at index 39, both readable and writable. It is paired
        /// with the total at index 40.
        /// </summary>
        [KeyProperty(0x05000000 | 39, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemCurrentBullets,
        /// <summary>
        /// The total bullet count at 0x05000028, which is 83886120 in decimal.
        /// </summary>
        [KeyProperty(0x05000000 | 40, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemTotalBullets,
        /// <summary>
        /// A read-only list using the generic list parameter type. The same type also serves the
        /// write-only lists at indices 45 and 46 and the read-only lists at indices 51 and 52.
        /// </summary>
        [KeyProperty(0x05000000 | 41, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemEquipments,
        /// <summary>
        /// A read-only value with a parameter type made for game buffs, at code 0x0500002A.
        /// </summary>
        [KeyProperty(0x05000000 | 42, typeof(BRIRERELGameBuffsParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemBuffs,
        /// <summary>
        /// Skill status is read-only, at 0x05000000 | 43 = 0x0500002B.
        /// </summary>
        [KeyProperty(0x05000000 | 43, typeof(BRIRERELSkillStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemSkillStatus,
        /// <summary>
        /// The gun cool-down is read as a Long at index 44. The barrel cool-down at index 65 is a
        /// void Action instead, so one key reports a value while the other triggers work.
        /// </summary>
        [KeyProperty(0x05000000 | 44, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemGunCoolDown,
        /// <summary>
        /// The game configuration list is write-only through the generic list type. The declaration
        /// gives no way to read it back through this key.
        /// </summary>
        [KeyProperty(0x05000000 | 45, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemGameConfigList,
        /// <summary>
        /// Another write-only generic list at index 46. Since it shares its parameter type with
        /// index 45, the element layout is not fixed by the type alone.
        /// </summary>
        [KeyProperty(0x05000000 | 46, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemCarAndSkillID,
        /// <summary>
        /// App status is written only, at 0x0500002F, with its own parameter type.
        /// </summary>
        [KeyProperty(0x05000000 | 47, typeof(BRIRERELAppStatusParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemAppStatus,
        //专用
        [KeyProperty(0x05000000 | 48, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemLaunchMultiPlayerSkill,
        /// <summary>
        /// The multi-player stop key at index 49 mirrors the launch key at index 48. Both are
        /// Actions taking a Long.
        /// </summary>
        [KeyProperty(0x05000000 | 49, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemStopMultiPlayerSkill,
        /// <summary>
        /// The skill table is written as a whole through its own parameter type at index 50. It is
        /// Write-only.
        /// </summary>
        [KeyProperty(0x05000000 | 50, typeof(BRIRERELSkillTableParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemConfigSkillTable,
        //专用
        [KeyProperty(0x05000000 | 51, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemWorkingDevices,
        /// <summary>
        /// A read-only generic list at index 52, next to the working-devices list at index 51.
        /// </summary>
        [KeyProperty(0x05000000 | 52, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemExceptions,
        /// <summary>
        /// Task status is read-only at 0x05000035, with its own parameter type.
        /// </summary>
        [KeyProperty(0x05000000 | 53, typeof(BRIRERELTaskStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemTaskStatus,
        /// <summary>
        /// A Bool that is both readable and writable at index 54, so the same key both reports and
        /// sets the return setting.
        /// </summary>
        [KeyProperty(0x05000000 | 54, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemReturnEnabled,
        /// <summary>
        /// Safe mode is a Long, not a Bool, so it can hold more than two states. It is both
        /// readable and writable at 0x05000037.
        /// </summary>
        [KeyProperty(0x05000000 | 55, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSafeMode,

        /// <summary>
        /// Execute state has a parameter type separate from the Scratch state at index 33, even
        /// though both are read-only Scratch status keys.
        /// </summary>
        [KeyProperty(0x05000000 | 56, typeof(BRIRERELScratchExecuteStateParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchExecuteState,
        /// <summary>
        /// Attitude information is delivered as a read-only string rather than a structured type.
        /// Any numbers in it must be parsed from text.
        /// </summary>
        [KeyProperty(0x05000000 | 57, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemAttitudeInfo,
        /// <summary>
        /// The sight bead position is both readable and writable with its own parameter type, apart
        /// from the position key at index 35.
        /// </summary>
        [KeyProperty(0x05000000 | 58, typeof(BRIRERELSightBeadPositionParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSightBeadPosition,
        /// <summary>
        /// Speaker language and the volume key that follows are Long values, both readable and
        /// writable, at indices 59 and 60.
        /// </summary>
        [KeyProperty(0x05000000 | 59, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSpeakerLanguage,
        /// <summary>
        /// Kept under the name as spelled, at 0x05000000 | 60 = 0x0500003C, which is 83886140.
        /// </summary>
        [KeyProperty(0x05000000 | 60, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSpeakerVolumn,
        /// <summary>
        /// Chassis speed level under the system prefix is readable and writable. The
        /// main-controller speed mode at 0x02000006 is Write-only, so these are two separate keys.
        /// </summary>
        [KeyProperty(0x05000000 | 61, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemChassisSpeedLevel,
        /// <summary>
        /// A read-only Bool at index 62 reporting whether the firmware is encrypted. It cannot be
        /// set through this key.
        /// </summary>
        [KeyProperty(0x05000000 | 62, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemIsEncryptedFirmware,

        /// <summary>
        /// Scratch error and output information at indices 63 and 64 are read-only, and each has
        /// its own parameter type.
        /// </summary>
        [KeyProperty(0x05000000 | 63, typeof(BRIRERELScratchErrorInfoParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchErrorInfo,
        /// <summary>
        /// Output information at 0x05000040, which is 83886144 in decimal.
        /// </summary>
        [KeyProperty(0x05000000 | 64, typeof(BRIRERELScratchOutputInfoParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemScratchOutputInfo,
        /// <summary>
        /// The barrel cool-down and the overheat reset at indices 65 and 66 are void Actions. They
        /// send no payload.
        /// </summary>
        [KeyProperty(0x05000000 | 65, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemBarrelCoolDown,
        /// <summary>
        /// The second void barrel Action, at code 0x05000042.
        /// </summary>
        [KeyProperty(0x05000000 | 66, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemResetBarrelOverheat,

        /// <summary>
        /// The three phone sensor data keys at indices 67 to 69 are Write-only, with one parameter
        /// type each. Their enable flags at indices 70 to 72 are separate Bool keys.
        /// </summary>
        [KeyProperty(0x05000000 | 67, typeof(BRIRERELMobileAcceleratorInfoParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemMobileAccelerInfo,
        /// <summary>
        /// The attitude angle data key at index 68. Its enable flag sits at index 72, not at 71, so
        /// pair data keys with enable flags by name, not by a fixed offset.
        /// </summary>
        [KeyProperty(0x05000000 | 68, typeof(BRIRERELMobileGyroAttitudeAngleParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemMobileGyroAttitudeAngleInfo,
        /// <summary>
        /// The rotation rate data key at index 69, whose enable flag is at index 71.
        /// </summary>
        [KeyProperty(0x05000000 | 69, typeof(BRIRERELMobileGyroRotationRateParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemMobileGyroRotationRateInfo,
        /// <summary>
        /// The enable flags are Bool values, both readable and writable, unlike the Write-only data
        /// keys. The accelerometer flag at index 70 matches the data key at index 67.
        /// </summary>
        [KeyProperty(0x05000000 | 70, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemEnableAcceleratorSubscribe,
        /// <summary>
        /// The rotation rate enable flag at index 71 is ordered before the attitude flag, the
        /// reverse of the data keys at indices 68 and 69.
        /// </summary>
        [KeyProperty(0x05000000 | 71, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe,
        /// <summary>
        /// The attitude angle enable flag at index 72, which is 0x05000048.
        /// </summary>
        [KeyProperty(0x05000000 | 72, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe,
        /// <summary>
        /// Deactivation is a void Action at index 73. Whether the device is activated is read
        /// separately at index 76.
        /// </summary>
        [KeyProperty(0x05000000 | 73, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemDeactivate,
        /// <summary>
        /// An Action with its own parameter type, at 0x05000000 | 74 = 0x0500004A.
        /// </summary>
        [KeyProperty(0x05000000 | 74, typeof(BRIRERELFunctionEnableParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemFunctionEnable,
        /// <summary>
        /// A read-only Bool. Games are started and ended through the Action keys at indices 15 and
        /// 16, not through this flag.
        /// </summary>
        [KeyProperty(0x05000000 | 75, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemIsGameRunning,
        /// <summary>
        /// A read-only activation flag, paired with the deactivate Action at index 73.
        /// </summary>
        [KeyProperty(0x05000000 | 76, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemIsActivated,

        /// <summary>
        /// Low-power settings are both readable and writable with their own type. Entering and
        /// leaving low power are void Actions at indices 78 and 79, and the current state is read
        /// at index 80.
        /// </summary>
        [KeyProperty(0x05000000 | 77, typeof(BRIRERELLowPowerConsumptionParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemLowPowerConsumption,
        /// <summary>
        /// The enter Action at 0x0500004E, which carries no payload.
        /// </summary>
        [KeyProperty(0x05000000 | 78, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemEnterLowPowerConsumption,
        /// <summary>
        /// The exit Action at 0x0500004F, the counterpart of the enter key above.
        /// </summary>
        [KeyProperty(0x05000000 | 79, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemExitLowPowerConsumption,
        /// <summary>
        /// A read-only Bool that reports the state the two Actions above move between.
        /// </summary>
        [KeyProperty(0x05000000 | 80, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemIsLowPowerConsumption,

        /// <summary>
        /// Pushing a file is an Action that carries a file-info parameter, at 0x05000051.
        /// </summary>
        [KeyProperty(0x05000000 | 81, typeof(BRIRERELFileInfoParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemPushFile,

        /// <summary>
        /// Playing a sound is an Action with a control parameter. Its status is read at index 83
        /// through a separate type.
        /// </summary>
        [KeyProperty(0x05000000 | 82, typeof(BRIRERELPlaySoundCtrlParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemPlaySound,
        /// <summary>
        /// Read-only playback status at 0x05000053, which is 83886163.
        /// </summary>
        [KeyProperty(0x05000000 | 83, typeof(BRIRERELPlaySoundStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemPlaySoundStatus,
        /// <summary>
        /// Custom UI attributes are read-only at index 84. Custom UI events at index 85 are Actions
        /// with a different type.
        /// </summary>
        [KeyProperty(0x05000000 | 84, typeof(BRIRERELCustomUIAttributeInfoParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemCustomUIAttribute,
        /// <summary>
        /// An Action carrying an event-info parameter, at 0x05000055.
        /// </summary>
        [KeyProperty(0x05000000 | 85, typeof(BRIRERELCustomUIFunctionEventInfoParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemCustomUIFunctionEvent,

        /// <summary>
        /// Total mileage and total driving time are read-only Long values at indices 86 and 87. No
        /// units are stated in the declaration.
        /// </summary>
        [KeyProperty(0x05000000 | 86, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemTotalMileage,
        /// <summary>
        /// The driving time total at 0x05000057.
        /// </summary>
        [KeyProperty(0x05000000 | 87, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemTotalDrivingTime,
        /// <summary>
        /// Play mode is a Long and Write-only, so it cannot be read back through this key.
        /// </summary>
        [KeyProperty(0x05000000 | 88, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSystemSetPlayMode,

        /// <summary>
        /// Read-only custom skill information at index 89, with a parameter type whose name is kept
        /// as spelled.
        /// </summary>
        [KeyProperty(0x05000000 | 89, typeof(BRIRERELCustomSkilInfoParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSystemCustomSkillInfo,

        /// <summary>
        /// Same parameter type as BRIRERELMainControllerServoAddressing, but this key sits under
        /// the 0x05000000 prefix.
        /// </summary>
        [KeyProperty(0x05000000 | 90, typeof(BRIRERELAddressingParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemAddressing,

        //New API for basic edu functions
        [KeyProperty(0x05000000 | 91, typeof(DJILEDLightEffectParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemLEDLightEffect,
        /// <summary>
        /// Opening and closing image transmission are void Actions at indices 92 and 93, which are
        /// 0x0500005C and 0x0500005D.
        /// </summary>
        [KeyProperty(0x05000000 | 92, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemOpenImageTransmission,
        /// <summary>
        /// The close Action, the counterpart of the open key above, again with no payload.
        /// </summary>
        [KeyProperty(0x05000000 | 93, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterSystemCloseImageTransmission,

        /// <summary>
        /// The vision group uses prefix 0x06000000, which is 100663296. Index 1 here is a firmware
        /// version rather than a connection flag.
        /// </summary>
        [KeyProperty(0x06000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionFirmwareVersion,
        /// <summary>
        /// A Long that is both readable and writable, at 0x06000002.
        /// </summary>
        [KeyProperty(0x06000000 | 2, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELVisionTrackingAutoLockTarget,
        /// <summary>
        /// The only key in the enum whose parameter type is System.Object rather than a dedicated
        /// parameter-value type, so the declaration does not fix the shape of its value.
        /// </summary>
        [KeyProperty(0x06000000 | 3, typeof(System.Object), KeyAccessType.AccessType_Read)]
        BRIRERELVisionARParameters,
        /// <summary>
        /// Read-only, so whether AR tags are enabled is reported but not set through this key.
        /// </summary>
        [KeyProperty(0x06000000 | 4, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionARTagEnabled,
        /// <summary>
        /// A read-only debug rectangle with its own type, at 0x06000005.
        /// </summary>
        [KeyProperty(0x06000000 | 5, typeof(BRIRERELVisionDebugRectParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionDebugRect,
        /// <summary>
        /// A read-only laser position at 0x06000006.
        /// </summary>
        [KeyProperty(0x06000000 | 6, typeof(BRIRERELLaserPositionParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionLaserPosition,
        /// <summary>
        /// Detection enable is both readable and writable with a dedicated type, so more than one
        /// detection kind may be carried in a single value.
        /// </summary>
        [KeyProperty(0x06000000 | 7, typeof(BRIRERELDetectionEnableParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELVisionDetectionEnable,
        /// <summary>
        /// Indices 8 to 12 are five read-only status keys that all share one running-status type.
        /// Only the index tells them apart; for example, this key is 0x06000008.
        /// </summary>
        [KeyProperty(0x06000000 | 8, typeof(BRIRERELVisionRunningStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionMarkerRunningStatus,
        /// <summary>
        /// Tracking status at 0x06000009, using the same shared type.
        /// </summary>
        [KeyProperty(0x06000000 | 9, typeof(BRIRERELVisionRunningStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionTrackingRunningStatus,
        /// <summary>
        /// The aimbot status key at 0x0600000A, again with the shared running-status type.
        /// </summary>
        [KeyProperty(0x06000000 | 10, typeof(BRIRERELVisionRunningStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionAimbotRunningStatus,
        /// <summary>
        /// The head-and-shoulder status key at index 11, with the shared type.
        /// </summary>
        [KeyProperty(0x06000000 | 11, typeof(BRIRERELVisionRunningStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionHeadAndShoulderStatus,
        /// <summary>
        /// Human detection status at index 12, the last of the five shared-type status keys.
        /// </summary>
        [KeyProperty(0x06000000 | 12, typeof(BRIRERELVisionRunningStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionHumanDetectionRunningStatus,
        /// <summary>
        /// User confirm and cancel are Long-valued Actions at indices 13 and 14.
        /// </summary>
        [KeyProperty(0x06000000 | 13, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELVisionUserConfirm,
        /// <summary>
        /// The cancel Action at 0x0600000E, the counterpart of confirm.
        /// </summary>
        [KeyProperty(0x06000000 | 14, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELVisionUserCancel,
        /// <summary>
        /// The tracking rectangle is Write-only with its own type, so it is set but not read back
        /// through this key.
        /// </summary>
        [KeyProperty(0x06000000 | 15, typeof(BRIRERELTrackingRectParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELVisionUserTrackingRect,
        /// <summary>
        /// Tracking distance is a Write-only Long at 0x06000010.
        /// </summary>
        [KeyProperty(0x06000000 | 16, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELVisionTrackingDistance,
        /// <summary>
        /// The line colour and marker colour keys at indices 17 and 18 are Write-only Long values,
        /// not the LED colour type.
        /// </summary>
        [KeyProperty(0x06000000 | 17, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELVisionLineColor,
        /// <summary>
        /// The marker colour key at 0x06000012.
        /// </summary>
        [KeyProperty(0x06000000 | 18, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELVisionMarkerColor,
        /// <summary>
        /// Read-only advanced marker status at index 19, the last vision key.
        /// </summary>
        [KeyProperty(0x06000000 | 19, typeof(BRIRERELVisionAdvanceStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELVisionMarkerAdvanceStatus,
        /// <summary>
        /// The perception group uses prefix 0x0B000000, which is 184549376, and is declared before
        /// groups 0x07 to 0x0A.
        /// </summary>
        [KeyProperty(0x0B000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELPerceptionFirmwareVersion,
        /// <summary>
        /// Marker enable is a Long, both readable and writable, at 0x0B000002.
        /// </summary>
        [KeyProperty(0x0B000000 | 2, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELPerceptionMarkerEnable,
        /// <summary>
        /// Read-only marker results with their own parameter type.
        /// </summary>
        [KeyProperty(0x0B000000 | 3, typeof(BRIRERELPerceptionMarkerResultParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELPerceptionMarkerResult,
        /// <summary>
        /// Group 0x0C holds four firmware strings at indices 1 to 4 and four motor records at
        /// indices 5 to 8. Suffix n maps to index n for firmware and index n + 4 for motor data, so
        /// suffix 3 gives 0x0C000003 and 0x0C000007.
        /// </summary>
        [KeyProperty(0x0C000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        DJIESCFirmwareVersion1,
        /// <summary>
        /// Firmware entry for suffix 2, at 0x0C000002.
        /// </summary>
        [KeyProperty(0x0C000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        DJIESCFirmwareVersion2,
        /// <summary>
        /// Firmware entry for suffix 3, at 0x0C000003.
        /// </summary>
        [KeyProperty(0x0C000000 | 3, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        DJIESCFirmwareVersion3,
        /// <summary>
        /// Firmware entry for suffix 4, at 0x0C000004.
        /// </summary>
        [KeyProperty(0x0C000000 | 4, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        DJIESCFirmwareVersion4,
        /// <summary>
        /// Motor record for suffix 1, at index 5, which is 0x0C000005. All four motor keys share
        /// one read-only parameter type.
        /// </summary>
        [KeyProperty(0x0C000000 | 5, typeof(BRIRERELChassisEscParamValue), KeyAccessType.AccessType_Read)]
        DJIESCMotorInfomation1,
        /// <summary>
        /// Motor record for suffix 2, at index 6.
        /// </summary>
        [KeyProperty(0x0C000000 | 6, typeof(BRIRERELChassisEscParamValue), KeyAccessType.AccessType_Read)]
        DJIESCMotorInfomation2,
        /// <summary>
        /// Motor record for suffix 3, at index 7.
        /// </summary>
        [KeyProperty(0x0C000000 | 7, typeof(BRIRERELChassisEscParamValue), KeyAccessType.AccessType_Read)]
        DJIESCMotorInfomation3,
        /// <summary>
        /// Motor record for suffix 4, at index 8, which is 0x0C000008.
        /// </summary>
        [KeyProperty(0x0C000000 | 8, typeof(BRIRERELChassisEscParamValue), KeyAccessType.AccessType_Read)]
        DJIESCMotorInfomation4,

        /// <summary>
        /// The Wi-Fi group uses prefix 0x08000000, which is 134217728, and is declared after group
        /// 0x0C.
        /// </summary>
        [KeyProperty(0x08000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkFirmwareVersion,
        /// <summary>
        /// Read-only debug text at 0x08000002.
        /// </summary>
        [KeyProperty(0x08000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkDebugInfo,
        /// <summary>
        /// Link mode is read-only here, so it is reported but not set through this key.
        /// </summary>
        [KeyProperty(0x08000000 | 3, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkMode,
        /// <summary>
        /// The SSID and password at indices 4 and 5 are strings that are both readable and
        /// writable.
        /// </summary>
        [KeyProperty(0x08000000 | 4, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELWiFiLinkSSID,
        /// <summary>
        /// The password key at 0x08000005. It is readable as well as writable, so reading it
        /// returns the password as a string value.
        /// </summary>
        [KeyProperty(0x08000000 | 5, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELWiFiLinkPassword,
        /// <summary>
        /// Available channels come back through a dedicated read-only type.
        /// </summary>
        [KeyProperty(0x08000000 | 6, typeof(BRIRERELWiFiChannelsParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkAvailableChannelNumbers,
        /// <summary>
        /// The current channel is a Long, both readable and writable. It is separate from the
        /// channel selection mode at index 11.
        /// </summary>
        [KeyProperty(0x08000000 | 7, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELWiFiLinkCurrentChannelNumber,
        /// <summary>
        /// The signal-to-noise ratio is read-only with its own type. Its push switch at index 9 is
        /// a Write-only Bool.
        /// </summary>
        [KeyProperty(0x08000000 | 8, typeof(BRIRERELWiFiSNRParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkSNR,
        /// <summary>
        /// A Write-only Bool at 0x08000009, so the push setting cannot be read back.
        /// </summary>
        [KeyProperty(0x08000000 | 9, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELWiFiLinkSNRPushEnabled,
        /// <summary>
        /// Reboot is a void Action at index 10.
        /// </summary>
        [KeyProperty(0x08000000 | 10, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELWiFiLinkReboot,
        /// <summary>
        /// Channel selection mode is a Long, both readable and writable, at index 11. Group 0x10
        /// has an equivalent key at index 3, so indices do not line up across groups.
        /// </summary>
        [KeyProperty(0x08000000 | 11, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELWiFiLinkChannelSelectionMode,
        /// <summary>
        /// A read-only Long at 0x0800000C.
        /// </summary>
        [KeyProperty(0x08000000 | 12, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELWiFiLinkInterference,
        /// <summary>
        /// Deleting the network configuration is a void Action at index 13.
        /// </summary>
        [KeyProperty(0x08000000 | 13, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELWiFiLinkDeleteNetworkConfig,

        /// <summary>
        /// Group 0x10 uses prefix 0x10000000, which is 268435456. Its signal-to-noise ratio has a
        /// different type from the Wi-Fi one at 0x08000008.
        /// </summary>
        [KeyProperty(0x10000000 | 1, typeof(DJISDRSNRParamValue), KeyAccessType.AccessType_Read)]
        DJISDRLinkSNR,
        /// <summary>
        /// Bandwidth is a Long, both readable and writable, at 0x10000002.
        /// </summary>
        [KeyProperty(0x10000000 | 2, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        DJISDRLinkBandwidth,
        /// <summary>
        /// The channel selection mode of this group, at index 3.
        /// </summary>
        [KeyProperty(0x10000000 | 3, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        DJISDRLinkChannelSelectionMode,
        /// <summary>
        /// The frequency point and the frequency band at indices 4 and 5 are Long values, both
        /// readable and writable.
        /// </summary>
        [KeyProperty(0x10000000 | 4, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        DJISDRLinkCurrentFreqPoint,
        /// <summary>
        /// The frequency band key at 0x10000005.
        /// </summary>
        [KeyProperty(0x10000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        DJISDRLinkCurrentFreqBand,
        /// <summary>
        /// A read-only Bool for dual-frequency support, at index 6.
        /// </summary>
        [KeyProperty(0x10000000 | 6, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        DJISDRLinkIsDualFreqSupported,
        /// <summary>
        /// A void Action at index 7 that carries no configuration payload.
        /// </summary>
        [KeyProperty(0x10000000 | 7, typeof(void), KeyAccessType.AccessType_Action)]
        DJISDRLinkUpdateConfigs,

        //AirLink
        [KeyProperty(0x07000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELAirLinkConnection,
        /// <summary>
        /// The signal quality of group 0x07 is a read-only Long at 0x07000002, which is 117440514.
        /// </summary>
        [KeyProperty(0x07000000 | 2, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELAirLinkSignalQuality,
        /// <summary>
        /// The country code is Write-only with its own type. Whether it has been updated is read
        /// back through the Bool at index 4.
        /// </summary>
        [KeyProperty(0x07000000 | 3, typeof(BRIRERELCountryCodeParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELAirLinkCountryCode,
        /// <summary>
        /// A read-only Bool at 0x07000004 that reports the result of writing index 3.
        /// </summary>
        [KeyProperty(0x07000000 | 4, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELAirLinkCountryCodeUpdated,

        /// <summary>
        /// The armor group uses prefix 0x09000000. The firmware keys with suffixes 1 to 6 sit at
        /// indices 1 to 6, so suffix n is index n.
        /// </summary>
        [KeyProperty(0x09000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion1,
        /// <summary>
        /// Firmware entry for suffix 2, at 0x09000002.
        /// </summary>
        [KeyProperty(0x09000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion2,
        /// <summary>
        /// Firmware entry for suffix 3, at 0x09000003.
        /// </summary>
        [KeyProperty(0x09000000 | 3, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion3,
        /// <summary>
        /// Firmware entry for suffix 4, at 0x09000004.
        /// </summary>
        [KeyProperty(0x09000000 | 4, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion4,
        /// <summary>
        /// Firmware entry for suffix 5, at 0x09000005.
        /// </summary>
        [KeyProperty(0x09000000 | 5, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion5,
        /// <summary>
        /// Firmware entry for suffix 6, at 0x09000006.
        /// </summary>
        [KeyProperty(0x09000000 | 6, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorFirmwareVersion6,
        /// <summary>
        /// A read-only attack report with its own type, at index 7.
        /// </summary>
        [KeyProperty(0x09000000 | 7, typeof(BRIRERELArmorUnderAttackParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorUnderAttack,
        /// <summary>
        /// Entering, cancelling and skipping an ID reset are void Actions at indices 8 to 10.
        /// Progress is read as a Long at index 11.
        /// </summary>
        [KeyProperty(0x09000000 | 8, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELArmorEnterResetID,
        /// <summary>
        /// The cancel Action at 0x09000009.
        /// </summary>
        [KeyProperty(0x09000000 | 9, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELArmorCancelResetID,
        /// <summary>
        /// The skip Action at 0x0900000A.
        /// </summary>
        [KeyProperty(0x09000000 | 10, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELArmorSkipCurrentID,
        /// <summary>
        /// A read-only Long at 0x0900000B that reports the outcome of the three Actions above.
        /// </summary>
        [KeyProperty(0x09000000 | 11, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELArmorResetStatus,

        /// <summary>
        /// The water gun group uses prefix 0x0A000000, which is 167772160, and starts with a
        /// firmware string at index 1.
        /// </summary>
        [KeyProperty(0x0A000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterWaterGunFirmwareVersion,
        /// <summary>
        /// Firing is an Action that carries a Bool. Firing a given number of times is a separate
        /// Action at index 3 that carries a Long count.
        /// </summary>
        [KeyProperty(0x0A000000 | 2, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterWaterGunWaterGunFire,
        /// <summary>
        /// The count-based fire Action at 0x0A000003.
        /// </summary>
        [KeyProperty(0x0A000000 | 3, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterWaterGunWaterGunFireWithTimes,
        /// <summary>
        /// Shoot speed is a read-only Float, while shoot frequency at index 5 is a read-only Long.
        /// </summary>
        [KeyProperty(0x0A000000 | 4, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterWaterGunShootSpeed,
        /// <summary>
        /// The shoot frequency key at index 5. The infrared gun puts its frequency at index 4, so
        /// equal meaning does not mean equal index.
        /// </summary>
        [KeyProperty(0x0A000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterWaterGunShootFrequency,

        /// <summary>
        /// The infrared gun group uses prefix 0x12000000, which is 301989888, and starts with a
        /// connection flag at index 1.
        /// </summary>
        [KeyProperty(0x12000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterInfraredGunConnection,
        /// <summary>
        /// Firmware string at 0x12000002.
        /// </summary>
        [KeyProperty(0x12000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterInfraredGunFirmwareVersion,
        /// <summary>
        /// Firing is a Bool-valued Action at index 3, one index later than in the water gun group.
        /// </summary>
        [KeyProperty(0x12000000 | 3, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterInfraredGunInfraredGunFire,
        /// <summary>
        /// A read-only Long at 0x12000004.
        /// </summary>
        [KeyProperty(0x12000000 | 4, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterInfraredGunShootFrequency,

        /// <summary>
        /// The battery group uses prefix 0x0D000000, which is 218103808.
        /// </summary>
        [KeyProperty(0x0D000000 | 1, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterBatteryFirmwareVersion,
        /// <summary>
        /// Percent, voltage, temperature and current at indices 2 to 5 are all read-only Long
        /// values. No units or scale are stated in the declaration.
        /// </summary>
        [KeyProperty(0x0D000000 | 2, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterBatteryPowerPercent,
        /// <summary>
        /// The voltage key at 0x0D000003.
        /// </summary>
        [KeyProperty(0x0D000000 | 3, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterBatteryVoltage,
        /// <summary>
        /// The temperature key at 0x0D000004.
        /// </summary>
        [KeyProperty(0x0D000000 | 4, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterBatteryTemperature,
        /// <summary>
        /// The current key at 0x0D000005.
        /// </summary>
        [KeyProperty(0x0D000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterBatteryCurrent,
        /// <summary>
        /// Shutdown and reboot are void Actions at indices 6 and 7.
        /// </summary>
        [KeyProperty(0x0D000000 | 6, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterBatteryShutdown,
        /// <summary>
        /// The reboot Action at 0x0D000007.
        /// </summary>
        [KeyProperty(0x0D000000 | 7, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterBatteryReboot,

        /// <summary>
        /// The game pad group uses prefix 0x0E000000, which is 234881024, and starts with a
        /// connection flag.
        /// </summary>
        [KeyProperty(0x0E000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadConnection,
        /// <summary>
        /// Firmware string at 0x0E000002.
        /// </summary>
        [KeyProperty(0x0E000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadFirmwareVersion,
        /// <summary>
        /// The mouse and keyboard presence flags at indices 3 and 4 are read-only Bools.
        /// </summary>
        [KeyProperty(0x0E000000 | 3, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadHasMouse,
        /// <summary>
        /// The keyboard flag at 0x0E000004.
        /// </summary>
        [KeyProperty(0x0E000000 | 4, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadHasKeyboard,
        /// <summary>
        /// Indices 5 to 12 are eight Write-only Float sensitivity keys. None of them can be read
        /// back, so a caller must keep its own copy of what it last wrote.
        /// </summary>
        [KeyProperty(0x0E000000 | 5, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityX,
        /// <summary>
        /// The Y sensitivity at index 6.
        /// </summary>
        [KeyProperty(0x0E000000 | 6, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityY,
        /// <summary>
        /// The yaw sensitivity at index 7, followed by its slope at index 8 and its dead zone at
        /// index 9.
        /// </summary>
        [KeyProperty(0x0E000000 | 7, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityYaw,
        /// <summary>
        /// The yaw slope at 0x0E000008.
        /// </summary>
        [KeyProperty(0x0E000000 | 8, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityYawSlop,
        /// <summary>
        /// The yaw dead zone at index 9.
        /// </summary>
        [KeyProperty(0x0E000000 | 9, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityYawDeadZone,
        /// <summary>
        /// The pitch sensitivity at index 10, which repeats the yaw pattern: slope at index 11 and
        /// dead zone at index 12.
        /// </summary>
        [KeyProperty(0x0E000000 | 10, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityPitch,
        /// <summary>
        /// The pitch slope at 0x0E00000B.
        /// </summary>
        [KeyProperty(0x0E000000 | 11, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityPitchSlop,
        /// <summary>
        /// The pitch dead zone at index 12, the last of the Write-only Float keys.
        /// </summary>
        [KeyProperty(0x0E000000 | 12, typeof(BRIRERELFloatParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadCtrlSensitivityPitchDeadZone,
        /// <summary>
        /// Indices 13 to 20 are read-only Bools for buttons and pad states, starting with the left
        /// mouse button.
        /// </summary>
        [KeyProperty(0x0E000000 | 13, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadMouseLeftButton,
        /// <summary>
        /// The right mouse button at index 14.
        /// </summary>
        [KeyProperty(0x0E000000 | 14, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadMouseRightButton,
        /// <summary>
        /// The C1 and C2 keys at indices 15 and 16 are kept under their names as they stand.
        /// </summary>
        [KeyProperty(0x0E000000 | 15, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadC1,
        /// <summary>
        /// The C2 key at 0x0E000010.
        /// </summary>
        [KeyProperty(0x0E000000 | 16, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadC2,
        /// <summary>
        /// The fire button at index 17.
        /// </summary>
        [KeyProperty(0x0E000000 | 17, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadFire,
        /// <summary>
        /// The Fn button at index 18.
        /// </summary>
        [KeyProperty(0x0E000000 | 18, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadFn,
        /// <summary>
        /// A read-only Bool at index 19.
        /// </summary>
        [KeyProperty(0x0E000000 | 19, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadNoCalibrate,
        /// <summary>
        /// A read-only Bool at index 20, the last key in the button and state run.
        /// </summary>
        [KeyProperty(0x0E000000 | 20, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadNotAtMiddle,

        /// <summary>
        /// A battery warning Bool at index 21, separate from the battery percent Long at index 22.
        /// </summary>
        [KeyProperty(0x0E000000 | 21, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadBatteryWarning,
        /// <summary>
        /// A read-only Long at 0x0E000016.
        /// </summary>
        [KeyProperty(0x0E000000 | 22, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterGamePadBatteryPercent,

        /// <summary>
        /// Activation settings are both readable and writable with their own type, at index 23.
        /// </summary>
        [KeyProperty(0x0E000000 | 23, typeof(BRIRERELGamePadActivationSettingsParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadActivationSettings,
        /// <summary>
        /// A Write-only Bool at 0x0E000018, the last game pad key.
        /// </summary>
        [KeyProperty(0x0E000000 | 24, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterGamePadControlEnabled,

        /// <summary>
        /// The claw group uses prefix 0x0F000000, which is 251658240.
        /// </summary>
        [KeyProperty(0x0F000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterClawConnection,
        /// <summary>
        /// Firmware string at 0x0F000002.
        /// </summary>
        [KeyProperty(0x0F000000 | 2, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterClawFirmwareVersion,
        /// <summary>
        /// Claw control is an Action with its own type. Claw status is read through a different
        /// type at index 4.
        /// </summary>
        [KeyProperty(0x0F000000 | 3, typeof(BRIRERELClawControlParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterClawCtrl,
        /// <summary>
        /// Read-only status at 0x0F000004.
        /// </summary>
        [KeyProperty(0x0F000000 | 4, typeof(BRIRERELClawStatusParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterClawStatus,
        /// <summary>
        /// The subscribed data is a read-only Long. It is switched on or off by the Bool Action at
        /// index 6.
        /// </summary>
        [KeyProperty(0x0F000000 | 5, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterClawInfoSubscribe,
        /// <summary>
        /// Enabling the subscription is an Action that carries a Bool, not a writable flag, unlike
        /// the phone sensor flags at 0x05000046 to 0x05000048.
        /// </summary>
        [KeyProperty(0x0F000000 | 6, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterEnableClawInfoSubscribe,

        /// <summary>
        /// The arm group uses prefix 0x11000000, which is 285212672.
        /// </summary>
        [KeyProperty(0x11000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterArmConnection,
        /// <summary>
        /// Arm control is an Action with its own type, at 0x11000002.
        /// </summary>
        [KeyProperty(0x11000000 | 2, typeof(BRIRERELArmControlParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterArmCtrl,
        /// <summary>
        /// This control mode is a Long-valued Action at index 3. The similarly named key at index
        /// 10 is a readable and writable Long, so the two have different access kinds.
        /// </summary>
        [KeyProperty(0x11000000 | 3, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterArmCtrlMode,
        /// <summary>
        /// Calibration is a void Action at index 4.
        /// </summary>
        [KeyProperty(0x11000000 | 4, typeof(void), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterArmCalibration,
        /// <summary>
        /// A read-only Bool at 0x11000005.
        /// </summary>
        [KeyProperty(0x11000000 | 5, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterArmBlockedFlag,

        /// <summary>
        /// The subscribed position is a read-only two-component integer vector. It is switched on
        /// by the Bool Action at index 9.
        /// </summary>
        [KeyProperty(0x11000000 | 6, typeof(BRIRERELVector2DIntParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterArmPositionSubscribe,
        /// <summary>
        /// The X and Y limit flags at indices 7 and 8 are read-only Bools.
        /// </summary>
        [KeyProperty(0x11000000 | 7, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterArmReachLimitX,
        /// <summary>
        /// The Y limit flag at 0x11000008.
        /// </summary>
        [KeyProperty(0x11000000 | 8, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterArmReachLimitY,
        /// <summary>
        /// A Bool-valued Action at index 9 that turns the position data at index 6 on or off.
        /// </summary>
        [KeyProperty(0x11000000 | 9, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterEnableArmInfoSubscribe,
        /// <summary>
        /// The readable and writable control mode at index 10, distinct from the Action at index 3.
        /// </summary>
        [KeyProperty(0x11000000 | 10, typeof(BRIRERELLongParamValue), KeyAccessType.AccessType_Read | KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterArmControlMode,

        /// <summary>
        /// The TOF group uses prefix 0x13000000, which is 318767104, and starts with a connection
        /// flag.
        /// </summary>
        [KeyProperty(0x13000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFConnection,
        /// <summary>
        /// Write-only LED colour at 0x13000002.
        /// </summary>
        [KeyProperty(0x13000000 | 2, typeof(DJILEDColorParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterTOFLEDColor,
        /// <summary>
        /// A read-only generic list of online modules. The servo and sensor adapter groups have the
        /// same kind of key at indices 4 and 2.
        /// </summary>
        [KeyProperty(0x13000000 | 3, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFOnlineModules,

        /// <summary>
        /// Distance data is read-only with its own type and is enabled by the Bool Action at index
        /// 5.
        /// </summary>
        [KeyProperty(0x13000000 | 4, typeof(DJITOFDistanceParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFInfoSubscribe,
        /// <summary>
        /// A Bool-valued Action at 0x13000005.
        /// </summary>
        [KeyProperty(0x13000000 | 5, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterEnableTOFInfoSubscribe,
        /// <summary>
        /// Firmware suffixes 1 to 4 sit at indices 6 to 9, so suffix n is index n + 5; for example,
        /// suffix 1 gives 0x13000006.
        /// </summary>
        [KeyProperty(0x13000000 | 6, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFFirmwareVersion1,
        /// <summary>
        /// Suffix 2 at index 7.
        /// </summary>
        [KeyProperty(0x13000000 | 7, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFFirmwareVersion2,
        /// <summary>
        /// Suffix 3 at index 8.
        /// </summary>
        [KeyProperty(0x13000000 | 8, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFFirmwareVersion3,
        /// <summary>
        /// Suffix 4 at index 9, which is 0x13000009.
        /// </summary>
        [KeyProperty(0x13000000 | 9, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterTOFFirmwareVersion4,

        /// <summary>
        /// The servo group uses prefix 0x14000000, which is 335544320.
        /// </summary>
        [KeyProperty(0x14000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoConnection,
        /// <summary>
        /// Write-only LED colour at index 2.
        /// </summary>
        [KeyProperty(0x14000000 | 2, typeof(DJILEDColorParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterServoLEDColor,
        /// <summary>
        /// Servo speed is Write-only with its own type.
        /// </summary>
        [KeyProperty(0x14000000 | 3, typeof(BRIRERELServoSpeedParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterServoSpeed,
        /// <summary>
        /// A read-only generic list at index 4.
        /// </summary>
        [KeyProperty(0x14000000 | 4, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoOnlineModules,

        /// <summary>
        /// Subscribed servo data is read-only with its own type and is switched on by the Bool
        /// Action at index 6.
        /// </summary>
        [KeyProperty(0x14000000 | 5, typeof(BRIRERELServoInfoSubscribeParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoInfoSubscribe,
        /// <summary>
        /// A Bool-valued Action at 0x14000006.
        /// </summary>
        [KeyProperty(0x14000000 | 6, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterEnableServoInfoSubscribe,
        /// <summary>
        /// Firmware suffixes 1 to 4 sit at indices 7 to 10, so suffix n is index n + 6.
        /// </summary>
        [KeyProperty(0x14000000 | 7, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoFirmwareVersion1,
        /// <summary>
        /// Suffix 2 at index 8.
        /// </summary>
        [KeyProperty(0x14000000 | 8, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoFirmwareVersion2,
        /// <summary>
        /// Suffix 3 at index 9.
        /// </summary>
        [KeyProperty(0x14000000 | 9, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoFirmwareVersion3,
        /// <summary>
        /// Suffix 4 at index 10, which is 0x1400000A. The trailing label on this line names the
        /// 0x15 group that follows.
        /// </summary>
        [KeyProperty(0x14000000 | 10, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterServoFirmwareVersion4,         //Sensor Adapter

        /// <summary>
        /// The sensor adapter group uses prefix 0x15000000, which is 352321536 and the highest
        /// prefix in the enum, still below the int limit of 0x7FFFFFFF.
        /// </summary>
        [KeyProperty(0x15000000 | 1, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterConnection,
        /// <summary>
        /// A read-only generic list at index 2.
        /// </summary>
        [KeyProperty(0x15000000 | 2, typeof(BRIRERELListParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterOnlineModules,


        /// <summary>
        /// Subscribed adapter data is read-only with its own type and is enabled by the Bool Action
        /// at index 4.
        /// </summary>
        [KeyProperty(0x15000000 | 3, typeof(BRIRERELSensorAdapterDataSubscribeParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterInfoSubscribe,
        /// <summary>
        /// A Bool-valued Action at 0x15000004.
        /// </summary>
        [KeyProperty(0x15000000 | 4, typeof(BRIRERELBoolParamValue), KeyAccessType.AccessType_Action)]
        BRIRERELRobomasterEnableSensorAdapterInfoSubscribe,
        /// <summary>
        /// Firmware suffixes 1 to 6 sit at indices 5 to 10, so suffix n is index n + 4; for
        /// example, suffix 1 gives 0x15000005.
        /// </summary>
        [KeyProperty(0x15000000 | 5, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion1,
        /// <summary>
        /// Suffix 2 at index 6.
        /// </summary>
        [KeyProperty(0x15000000 | 6, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion2,
        /// <summary>
        /// Suffix 3 at index 7.
        /// </summary>
        [KeyProperty(0x15000000 | 7, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion3,
        /// <summary>
        /// Suffix 4 at index 8.
        /// </summary>
        [KeyProperty(0x15000000 | 8, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion4,
        /// <summary>
        /// Suffix 5 at index 9.
        /// </summary>
        [KeyProperty(0x15000000 | 9, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion5,
        /// <summary>
        /// Suffix 6 at index 10, which is 0x1500000A.
        /// </summary>
        [KeyProperty(0x15000000 | 10, typeof(BRIRERELStringParamValue), KeyAccessType.AccessType_Read)]
        BRIRERELRobomasterSensorAdapterFirmwareVersion6,
        /// <summary>
        /// Write-only LED colour at index 11, the last key that carries an attribute.
        /// </summary>
        [KeyProperty(0x15000000 | 11, typeof(DJILEDColorParamValue), KeyAccessType.AccessType_Write)]
        BRIRERELRobomasterSensorAdapterLEDColor,

        /// <summary>
        /// No attribute is attached, so this is not a key. Its enum value equals the number of
        /// members declared before it, BRIRERELKeyNone included, so it can size tables indexed by
        /// enum value. It must stay last, or it no longer equals that count.
        /// </summary>
        BRIRERELKeysCount
    }
}
