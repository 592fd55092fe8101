/*
 * Tutorial event IDs: CloseButtonClick is 0 and TutorialViewOpen is 1.
 */
namespace Module.Tutorial
{
    public enum TutorialEventID
    {
        CloseButtonClick,
        TutorialViewOpen
    }
}
