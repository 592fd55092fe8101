namespace Base.ExceptionHandler
{
    /// <summary>
    /// Profile changes to send; an empty field is left as the service has it.
    /// </summary>
    public class SkypixelProfileModelTemp
    {
        public string name;
        public string country_code;
        public string gender;
    }
}
