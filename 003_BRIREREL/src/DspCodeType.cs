namespace BRIREREL
{
    /// <summary>
    /// The kind of code a lab project holds.
    /// </summary>
    public enum DspCodeType
    {
        BLOCK_SCRATCH = 0,
        PYTHON_CODE = 1,
    }
}
