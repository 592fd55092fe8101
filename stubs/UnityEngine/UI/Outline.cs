// Stand-in for Unity's UnityEngine.UI.Outline (draws an outline around a graphic; nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
    }
}
