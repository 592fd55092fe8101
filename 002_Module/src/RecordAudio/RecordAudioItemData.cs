/*
 * Holds one recorded audio entry: its numeric ID, file name and status, all set by the
 * constructor.
 */
namespace RecordAudio
{
    public class RecordAudioItemData
    {
        public uint fileID;
        public string fileName;
        public EAudioItemStatus status;
        public RecordAudioItemData(uint pFileID, string pFileName,EAudioItemStatus pStatus)
        {
            fileID = pFileID;
            fileName = pFileName;
            status = pStatus;
        }
    }
}
