using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.Support.View
{
    /// <summary>
    /// Support panel (MT_Support) opened over the menu by its feedback button: "ButtonClose" closes it.
    /// </summary>
    public class ViewSupport : UIView
    {
        private void Awake()
        {
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
        }

        private void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Support);
        }
    }
}
