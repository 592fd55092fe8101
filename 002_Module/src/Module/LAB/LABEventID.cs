/*
 * Names of lab events sent through the event machine.
 */
namespace Module.LAB
{
    public enum LABEventID
    {
        PlayCustomAudio,
        RefreshAudioList,
        TestURL,
        Event_InBackground,
        StopCustomAudio,
        /// <summary>
        /// Sent with the program to upload and the local program folder path.
        /// </summary>
        Event_UploadDspWithFTP,
        Event_DidUploadedScratch,
        EnterProgramList,
        Event_UploadScratch,
        Event_UploadScratchWithProject,
        Event_InstallSkill,
        Event_UninstallSkill,
        Event_UpdateScratch,
        Event_UICloseLab,
        /// <summary>
        /// Sent with the program's guid and sign before the lab deletes the program.
        /// </summary>
        Event_DeleteScratch,
        Event_OpenBlock,
        Event_UICloseSimulatorPage,
        Event_UICloseCodePage,
        Event_UIOpenSimulatorPage,
        ModuleFPVExpand,
        ModuleWebPageExpand
    }
}
