namespace COMMON
{
    /// <summary>
    /// Kinds of web page; each member's int value follows declaration order.
    /// </summary>
    public enum WebPageType
    {
        CoursePage,
        CodePage,
        FeedbackPage
    }
}
