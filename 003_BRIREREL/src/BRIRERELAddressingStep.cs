namespace BRIREREL
{
    /// <summary>
    /// Steps of giving an extension module its ID: start, set the ID, quit.
    /// </summary>
    public enum BRIRERELAddressingStep
    {
        StartAddressing = 1,
        AuthenticationID = 2,
        QuitAddressing = 3,
        BRIREREL_ADDRESSING_STEP_TELL_MODULES_ASSIGN = 4,
    }
}
