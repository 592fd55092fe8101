namespace BRIREREL
{
    /// <summary>
    /// match 1: the robot already holds this resource with the same MD5.
    /// </summary>
    public class BRIRERELInquiryDspResourceMd5AckStruct
    {
        public uint fileID;
        public int match;
    }
}
