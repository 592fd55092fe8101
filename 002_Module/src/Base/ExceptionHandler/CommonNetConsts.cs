namespace Base.ExceptionHandler
{
    /// <summary>
    /// Keys of the entries that list which parameters of an account API are sent encrypted.
    /// </summary>
    public static class CommonNetConsts
    {
        public const string UserCenter_Key_EncryptApi = "encryptApi";

        public const string UserCenter_Key_EncryptParamsKey = "encryptParamsKey";
    }
}
