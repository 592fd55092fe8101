namespace Module.LAB
{
    /// <summary>
    /// Error codes of answers to the lab pages (0 is success).
    /// </summary>
    public enum WebAckErrorType
    {
        ArgumentIsMissing = 1
    }
}
