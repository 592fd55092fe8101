using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.Drama.View
{
    /// <summary>
    /// Screen of the academy module (MT_Drama): "ButtonBack" leaves the module for the menu.
    /// </summary>
    public class ViewDrama : UIView
    {
        private void Awake()
        {
            transform.Find("ButtonBack").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
        }

        private void OnBackButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
        }
    }
}
