namespace BRIREREL
{
    /// <summary>
    /// What the robot's vision detects; kAppOff switches detection off before a new type is set.
    /// </summary>
    public enum BRIRERELDetectionType
    {
        BRIRERELDetectionTypeNone = 0,
        BRIRERELDetectionTypeSafe = 1,
        BRIRERELDetectionTypeAim = 2,
        BRIRERELDetectionTypeTracking = 3,
        BRIRERELDetectionTypeMarker = 4,
        FreeAim = 5,
        Face = 6,
        Human = 7,
        ALL = 8,
        BRIRERELDetectionTypeUnknonw = 9,
        kAppOff = 10,
    }
}
