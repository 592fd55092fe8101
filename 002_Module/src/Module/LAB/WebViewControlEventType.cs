/*
 * Control events of the lab web pages, with CoursePageDidLoad as its one member.
 */
namespace Module.LAB
{
    public enum WebViewControlEventType
    {
        CoursePageDidLoad
    }
}
