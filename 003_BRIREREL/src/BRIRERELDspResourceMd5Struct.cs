namespace BRIREREL
{
    /// <summary>
    /// A resource of a program (such as a custom audio) and the MD5 of its content.
    /// </summary>
    public class BRIRERELDspResourceMd5Struct
    {
        public uint fileID;
        public string md5;

        public BRIRERELDspResourceMd5Struct(uint fileID, string md5)
        {
            this.fileID = fileID;
            this.md5 = md5;
        }
    }
}
