// Stand-in for Unity's UnityEngine.UI.ContentSizeFitter (sizes its rectangle to the content; nothing is laid out in the stand-in).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public void SetLayoutVertical()
        {
        }
    }
}
