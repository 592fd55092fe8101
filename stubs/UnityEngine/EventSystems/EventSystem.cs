// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (holds the selected UI object; a scene always has one).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem sCurrent;

        private GameObject mCurrentSelected;

        // Unity scenes carry an EventSystem object; the stand-in creates it when first asked for.
        public static EventSystem current
        {
            get
            {
                if (sCurrent == null)
                {
                    sCurrent = FindObjectOfType<EventSystem>();
                }
                if (sCurrent == null)
                {
                    GameObject host = new GameObject("EventSystem");
                    DontDestroyOnLoad(host);
                    sCurrent = host.AddComponent<EventSystem>();
                }
                return sCurrent;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return mCurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            mCurrentSelected = selected;
        }
    }
}
