/*
 * Drives the main menu screen. Awake fades the canvas in, creates one entry button per module type
 * valued 100 or more, and registers handlers for version text, account changes and view open/close
 * events. It ends by raising a login or logout event so the account button matches the current
 * state. Overlay views are tracked on a stack so Escape offers to quit only when none is open. A
 * new-version info panel stays visible on each start until its OK button stores a flag for the
 * current app version.
 */
using System;
using System.Collections.Generic;
using Base.AppService;
using COMMON;
using DG.Tweening;
using BRIREREL.Foundations;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Menu.View
{
    public class ViewMenu : UIView
    {
        /// <summary>
        /// Holds only the overlay module types listed in OnUIViewOpen and OnUIViewClose. A close
        /// pops the top entry whichever module closed, so the count, not the identity, is what
        /// matters.
        /// </summary>
        Stack<ModuleType> viewStack = new Stack<ModuleType>();

        void Awake()
        {
            // Needs a CanvasGroup on this object. Alpha starts at 0 and DOTween fades it to 1 over
            // 0.5 s.
            var cg = GetComponent<CanvasGroup>();
            cg.alpha = 0.0f;
            cg.DOFade(1.0f, 0.5f);

            foreach (ModuleType type in Enum.GetValues(typeof(ModuleType)))
            {
                // Enum values below 100 get no entry button. Buttons are appended in the order
                // Enum.GetValues returns, which is sorted by value.
                if ((int)type >= 100)
                {
                    CreateModulesEnter(type);
                }
            }

            EventMachine.Register(MenuEventID.Event_UpdateVersion, OnUpdateVersion);//更新app版本在界面文本上
            EventMachine.Register(MenuEventID.Event_UpdateFirmVersion, OnUpdateFirmVersion);

            // Account data is loaded before CheckIsLogin is called further down.
            AccountManager.Instance.LoadModelsFromFile();

            EventMachine.Register(AccountEvent.User_Login, OnUserLogin);
            EventMachine.Register(AccountEvent.User_Logout, OnUserLogout);
            EventMachine.Register(AccountEvent.User_UpdateProfile, OnUserUpdateProgile);

            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);

            // Must come after the registrations above, so OnUserLogin or OnUserLogout paints the
            // account button immediately.
            EventMachine.SendEvent(AccountManager.Instance.CheckIsLogin() ? AccountEvent.User_Login : AccountEvent.User_Logout);

            Input.multiTouchEnabled = true;
            // Both version texts start hidden. Their handlers still update the text.
            transform.Find("version").gameObject.SetActive(false);
            transform.Find("FirmVersion").gameObject.SetActive(false);

            // Because the key contains the app version, every new version shows the info panel
            // again until the user confirms it.
            newVersionShowKey = Application.version + "_newVersionShowKey";
            int isShowedNewVersionInfo = 0;
            if(BRIRERELPlayerPrefs.HasKey(newVersionShowKey))
            {
                isShowedNewVersionInfo =  BRIRERELPlayerPrefs.GetInt(newVersionShowKey);
            }

            //新版本信息
            if(isShowedNewVersionInfo == 0)
            {
                transform.Find("NewVersionInfo").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("NewVersionInfo").gameObject.SetActive(false);
            }
            
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape does nothing here while any tracked overlay is open.
                if (viewStack.Count == 0)
                {
                    // The first callback logs and quits the application after a 0.3 s clock delay.
                    // The second callback does nothing.
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("menu_popup_quit_desc"), () =>
                    {
                        Debuger.Log("log_ver1.0", "press quit programe button");
                        BRIREREL.Foundations.Singleton<ClockMachine>.Instance.CreateClock(0.3f, () =>
                        {
                            Debuger.Log("log_ver1.0", "quit programe");
                            Application.Quit();
                        });
                    }, () =>
                    {
                    }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("common_cancel"), Languages.GetTextByKey("common_confirm"));
                }
            }
        }

        /// <summary>
        /// Removes all seven handlers registered in Awake, so a destroyed view receives no further
        /// events.
        /// </summary>
        private void OnDestroy()
        {
            EventMachine.Unregister(MenuEventID.Event_UpdateVersion, OnUpdateVersion);//更新app版本在界面文本上
            EventMachine.Unregister(MenuEventID.
            Event_UpdateFirmVersion, OnUpdateFirmVersion);
            EventMachine.Unregister(AccountEvent.User_Login, OnUserLogin);
            EventMachine.Unregister(AccountEvent.User_Logout, OnUserLogout);
            EventMachine.Unregister(AccountEvent.User_UpdateProfile, OnUserUpdateProgile);

            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
        }

        private void CreateModulesEnter(ModuleType type)
        {
            // Clones the hidden ButtonEnter template as a new child of the same Content parent.
            Button enterButton = Instantiate(transform.Find("Scroll View/Viewport/Content/ButtonEnter").gameObject, transform.Find("Scroll View/Viewport/Content/ButtonEnter").parent).GetComponent<Button>();
            // For a value named MT_Drama, this gives the object name "ButtonEnterDrama" and the
            // text key "mainnenu_Drama_desc".
            string name = type.ToString().Replace("MT_", "");
            enterButton.gameObject.name = "ButtonEnter" + name;
            enterButton.transform.Find("Text").GetComponent<TextLanguages>().Key = "mainnenu_" + name + "_desc";
            enterButton.gameObject.SetActive(true);
            enterButton.onClick.AddListener(() =>
            {
                // A nonzero version comparison blocks entry. The click then only sends the event
                // that hides the version-comparison indicator.
                if (GlobeValue.VersionComparison != 0)
                {
                    //认证弹窗中不存在固件更新的操作，直接隐藏标识
                    EventMachine.SendEvent(CommonEventID.Event_Logic_VersionComparisonInfoShow, false);
                    return;
                }
                enterButton.GetComponent<Animator>().Play("Selected");
                // Shows the waiting overlay, then after 0.5 s closes it and requests entry into
                // the module captured for this button.
                COMMON.Waitting.ShowWaitting();
                BRIREREL.Foundations.Singleton<ClockMachine>.Instance.CreateClock(0.5f, () =>
                {
                    COMMON.Waitting.CloseWitting();
                    EventMachine.SendEvent(CommonEventID.Event_Logic_EnterModule, type);
                });
            });
        }

        public void OnClickSettingButton()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }

        public void OnClickRMConnectionButton()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }

        string newVersionShowKey;
        public void OnClickNewVersionShowOkButton()
        {
            // Stores 1 under the per-version key so the next Awake hides the panel. Save writes it
            // to storage immediately.
            BRIRERELPlayerPrefs.SetInt(newVersionShowKey, 1);
            BRIRERELPlayerPrefs.Save();
        }

        public void OnClickAccountButton()
        {
            // Does nothing when no user is logged in.
            if (AccountManager.Instance.CheckIsLogin())
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Account);
            }
        }

        public void OnUpdateVersion(params object[] args)
        {
            transform.Find("version").GetComponent<Text>().text = (string)args[0];
        }

        public void OnUpdateFirmVersion(params object[] args)
        {
            string versionName = (string)args[0];
            // The upgrade-state indicator is hidden only for "00.00.00". A real version or "N/A"
            // shows it.
            transform.Find("FirmwareUpgradeStateInfo").gameObject.SetActive(versionName != "00.00.00");
            transform.Find("FirmVersion").GetComponent<Text>().text = (string)args[0];
        }

        #region account
        public void OnUserLogin(params object[] args)
        {
            // A white tint, the avatar sprite loaded from Resources as "UIs/head" plus the avatar
            // id, and the nickname mark the logged-in state.
            transform.Find("customButton/Image").GetComponent<Image>().color = Color.white;
            string nickName = AccountManager.Instance.SkypixelProfileModel.name;
            int avatarId = AccountManager.Instance.GetCurrentUserAvatarId();
            transform.Find("customButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head" + avatarId);
            transform.Find("customButton/Text").GetComponent<Text>().text = nickName;
        }

        public void OnUserLogout(params object[] args)
        {
            // A gray tint and the default profile sprite mark the logged-out state. The nickname
            // text is left as it was.
            transform.Find("customButton/Image").GetComponent<Image>().color = Color.gray;
            transform.Find("customButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/Common/profile@2x");
        }

        public void OnUserUpdateProgile(params object[] args)
        {
            string nickName = AccountManager.Instance.SkypixelProfileModel.name;
            int avatarId = AccountManager.Instance.GetCurrentUserAvatarId();
            transform.Find("customButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head" + avatarId);
            transform.Find("customButton/Text").GetComponent<Text>().text = nickName;
        }
        #endregion

        #region changeView
        private void OnUIViewOpen(params object[] args)
        {
            // Only these seven overlay types are pushed. Others, such as MT_Menu sent by
            // SystemMenu or MT_Tutorial, leave the stack unchanged.
            ModuleType module = (ModuleType)args[0];
            switch (module)
            {
                case ModuleType.MT_Account:
                case ModuleType.MT_Support:
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_Setting:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_Waitting:
                case ModuleType.MT_Bulletin:
                    viewStack.Push(module);
                    break;
            }
        }

        private void OnUIViewClose(params object[] args)
        {
            ModuleType module = (ModuleType)args[0];
            switch (module)
            {
                case ModuleType.MT_Account:
                case ModuleType.MT_Support:
                case ModuleType.MT_RMConnection:
                case ModuleType.MT_Setting:
                case ModuleType.MT_InfoShow:
                case ModuleType.MT_Waitting:
                case ModuleType.MT_Bulletin:
                    // Guards against a close event with no matching open, which would otherwise
                    // throw on an empty stack.
                    if (viewStack.Count > 0)
                    {
                        viewStack.Pop();
                    }
                    break;
            }
        }
        #endregion

        #region GetStarted
        public void OnClickAcademyButton()
        {
            // Enters a full module through the logic layer, unlike the buttons that only open an
            // overlay view.
            EventMachine.SendEvent(CommonEventID.Event_Logic_EnterModule, ModuleType.MT_Drama);
        }
        #endregion

        #region MediaLibrary
        public void OnClickMediaLibrary()
        {
            EventMachine.SendEvent(CommonEventID.Event_Logic_EnterModule, ModuleType.MT_MediaLibrary);
        }
        #endregion
        
        #region DeveloperCenter

        public void OnClickFeedbackButton()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Support);
        }

        public void OnClickTutorialButton()
        {
            // MT_Tutorial is not tracked on viewStack, so an open tutorial does not block the
            // Escape quit prompt.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Tutorial);
        }
        #endregion
    }
}
