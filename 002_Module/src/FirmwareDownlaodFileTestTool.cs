using UnityEngine;

/// <summary>
/// The upgrade test tool's own download queue: the same downloader on a separate object, so the
/// tool's downloads and error callbacks stay apart from the firmware upgrade's.
/// </summary>
public class FirmwareDownlaodFileTestTool : FirmwareDownlaodFile
{
    private static FirmwareDownlaodFileTestTool instance;

    public static new FirmwareDownlaodFileTestTool _Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("FirmwareDownlaodFileTestTool").AddComponent<FirmwareDownlaodFileTestTool>();
            }
            return instance;
        }
    }
}
