// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (finds the graphics under a pointer; the frame loop addresses objects by path instead).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
