namespace BRIREREL
{
    /// <summary>
    /// The type part of a local album file name.
    /// </summary>
    public enum BRIRERELLocalAlbumFileType
    {
        PhotoType = 1,
    }
}
