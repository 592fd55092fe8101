using Base.AppService;
using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.Account.View
{
    /// <summary>
    /// Profile of the signed-in account (MT_Account): "NickNameText", "EmailText", "CountryText" and "GenderText".
    /// "ButtonLogout" logs out and goes back to the login screen; "ButtonClose" closes the view.
    /// </summary>
    public class ViewAccount : UIView
    {
        private void Awake()
        {
            transform.Find("ButtonLogout").GetComponent<Button>().onClick.AddListener(OnLogoutButtonClick);
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
            AccountManager account = AccountManager.Instance;
            transform.Find("NickNameText").GetComponent<Text>().text = account.SkypixelProfileModel.name;
            transform.Find("EmailText").GetComponent<Text>().text = account.SignProfileModel.email;
            transform.Find("CountryText").GetComponent<Text>().text = account.SkypixelProfileModel.country_code;
            transform.Find("GenderText").GetComponent<Text>().text = account.SkypixelProfileModel.gender;
        }

        private void OnLogoutButtonClick()
        {
            UserCenterManager.logout();
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Account);
            EventMachine.SendEvent(CommonEventID.Event_Logic_Logout);
        }

        private void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Account);
        }
    }
}
