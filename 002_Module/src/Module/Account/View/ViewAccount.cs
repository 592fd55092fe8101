/*
 * Shows the signed-in account's profile and lets the user log out, close the view or rename the
 * account. Awake looks up the input and buttons by child name, wires the clicks, and fills the
 * four texts once from AccountManager's two profile models. Renaming sends a whole profile to
 * UserCenterManager and changes the shown name only when the reply reports success. Any other
 * reply, or a failed request, shows its message as a prompt instead.
 */
using Base.AppService;
using Base.ExceptionHandler;
using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.Account.View
{
    /// <summary>
    /// Profile of the signed-in account (MT_Account): "NickNameText", "EmailText", "CountryText" and "GenderText".
    /// "ButtonLogout" logs out and goes back to the login screen; "ButtonClose" closes the view.
    /// "ButtonChangeNickName" makes the name typed in "NickNameInputField" the account's nickname.
    /// </summary>
    public class ViewAccount : UIView
    {
        private InputField mNickNameInput;

        private void Awake()
        {
            // Each child must exist under exactly these names, because Find gives null for a
            // missing one and the GetComponent call on it then throws.
            mNickNameInput = transform.Find("NickNameInputField").GetComponent<InputField>();
            transform.Find("ButtonLogout").GetComponent<Button>().onClick.AddListener(OnLogoutButtonClick);
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
            transform.Find("ButtonChangeNickName").GetComponent<Button>().onClick.AddListener(OnChangeNickNameButtonClick);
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

        private void OnChangeNickNameButtonClick()
        {
            AccountManager account = AccountManager.Instance;
            SkypixelProfileModelTemp profile = new SkypixelProfileModelTemp();
            // The typed text is sent as it is, and nothing here checks it, not even for an empty
            // field.
            profile.name = mNickNameInput.text;
            // The update stores all three fields, so the ones not changed are sent as they are.
            profile.country_code = account.SkypixelProfileModel.country_code;
            profile.gender = account.SkypixelProfileModel.gender;
            UserCenterManager.updateProfile(profile, (response) =>
            {
                // Only a status of 0 counts as success. Other statuses carry a message, and failed
                // requests arrive in the second callback instead.
                if (response.status == 0)
                {
                    transform.Find("NickNameText").GetComponent<Text>().text = profile.name;
                }
                else
                {
                    InfoShow.ShowPrompt(response.message);
                }
            }, (error) =>
            {
                InfoShow.ShowPrompt(error.message);
            });
        }

        private void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Account);
        }
    }
}
