// Stand-in for Unity's UnityEngine.TrailRenderer (draws a trail behind a moving object; nothing is drawn).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
