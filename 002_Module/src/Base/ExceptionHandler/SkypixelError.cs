namespace Base.ExceptionHandler
{
    /// <summary>
    /// Why an account service request failed (no reply, or a check made before sending).
    /// </summary>
    public class SkypixelError
    {
        public string message;
    }
}
