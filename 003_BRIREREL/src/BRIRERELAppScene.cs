/*
 * Scene codes 0 to 3, with NotShow as the zero default.
 */
namespace BRIREREL
{
    public enum BRIRERELAppScene
    {
        NotShow = 0,
        ShowScene = 1,
        TRAINING = 2,
        Course_code = 3,
    }
}
