// Stand-in for Unity's UnityEngine.MeshRenderer (draws a mesh; nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
