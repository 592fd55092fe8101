namespace BRIREREL.WebViewJsonData
{
    /// <summary>
    /// Toast kind sent to the lab web page; the values are those of COMMON.ToastSheme.
    /// </summary>
    public enum WebToastType
    {
    }
}
