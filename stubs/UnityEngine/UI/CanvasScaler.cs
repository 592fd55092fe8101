// Stand-in for Unity's UnityEngine.UI.CanvasScaler (scales a canvas to the screen; its scale stays on the canvas transform).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
