// Stand-in for Unity's UnityEngine.UI.Mask (clips its children to its graphic; nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
    }
}
