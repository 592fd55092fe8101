/*
 * Drives the firmware upgrade screen as a passive view: it finds its child pages and widgets once,
 * then reacts only to events from the shared event machine and answers button presses by sending
 * events back. State-change events pick which single page is visible, tracked through the last
 * shown page. Info and progress events fill in the version, size, date, release notes and progress
 * bars on the matching page. Upgrade-status events raise a result prompt and set a flag that
 * suppresses the network-error prompt while it is open. Init must run before any event arrives,
 * which is why Awake calls it before registering the handlers that OnDestroy later removes.
 */
using System;
using COMMON;
using static BRIREREL.Foundations.BaseEventMachine;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.FirmwareUpgrade.View
{
    /// <summary>
    /// The private page and widget references are not set from outside; Init fills all of them by
    /// path under this transform.
    /// </summary>
    public class ViewFirmwareUpgrade : UIView
    {
        public Sprite mPopupError;

        public Sprite mPopupSucced;

        /// <summary>
        /// Holds the last state passed to ShowPage. It starts at the enum's zero value, so a first
        /// state-change event carrying that value does not switch pages.
        /// </summary>
        private FirmwareUpgradeState m_currentState;

        private GameObject mPageChecking;

        private GameObject mPageLastVersion;

        private GameObject mPageWaitDown;

        private GameObject mPageDowning;

        private GameObject mPageWaitInstall;

        private GameObject mPageTranslatting;

        private GameObject mPageInstalling;

        private GameObject mPageUpdateFailed;

        private GameObject mPageUpdateSuccess;

        private GameObject mPageCheckFailed;

        private Button mExitBtn;

        private GameObject mConnectRoot;
        
        /// <summary>
        /// Spinner on the checking page; ShowPage calls PlayReverse on it each time the checking
        /// state is entered.
        /// </summary>
        private UISpriteAnimation mCheckUISpriteAnim;

        private TextLanguages mLastVersionText;

        /// <summary>
        /// This and mHadDownRoot are alternate panels within the last-version page.
        /// OnUpdatedLastVersionInfo shows exactly one of them: either the plain up-to-date message
        /// or the details of an already downloaded package.
        /// </summary>
        private GameObject mLastVersionRoot;

        private GameObject mHadDownRoot;

        /// <summary>
        /// 最新固件已下载信息界面版本信息
        /// </summary>
        private TextLanguages mLastVersionVersion;

        /// <summary>
        /// 最新固件已下载信息界面大小信息
        /// </summary>
        private TextLanguages mLastVersionSize;

        /// <summary>
        /// 最新固件已下载信息界面时间信息
        /// </summary>
        private TextLanguages mLastVersionTime;

        /// <summary>
        /// 最新固件已下载信息界面发布说明信息
        /// </summary>
        private FirmwareUpgradeTipsTextStyle mLastVersionReleaseNote;

        /// <summary>
        /// 等待下载界面版本信息
        /// </summary>
        private TextLanguages mWaitDownVersion;

        /// <summary>
        /// 等待下载界面大小信息
        /// </summary>
        private TextLanguages mWaitDownSize;

        /// <summary>
        /// 等待下载界面时间信息
        /// </summary>
        private TextLanguages mWaitDownTime;

        /// <summary>
        /// 等待下载界面发布说明信息
        /// </summary>
        private FirmwareUpgradeTipsTextStyle mWaitDownReleaseNote;

        /// <summary>
        /// 正在下载界面下载进度条
        /// </summary>
        private Slider mDownLoadSlider;

        private TextLanguages mDownVersion;

        private TextLanguages mDownSize;

        private TextLanguages mDownTime;

        private FirmwareUpgradeTipsTextStyle mDownReleaseNote;

        /// <summary>
        /// Percentage label on the downloading page, written as a whole number truncated from the 0
        /// to 1 progress value.
        /// </summary>
        private TextLanguages mDownProgress;

        private TextLanguages mWaitInstallVersion;

        private TextLanguages mWaitInstallSize;

        private TextLanguages mWaitInstallTime;

        private FirmwareUpgradeTipsTextStyle mWaitInstallReleaseNote;

        /// <summary>
        /// Confirm button on the wait-install page; OnUpdateWaitInstallInfo sets whether it can be
        /// pressed from the battery reading.
        /// </summary>
        private Button mWaitInstallBtn;
        
        private TextLanguages WaitInstallTips;

        private TextLanguages mTransTitle;

        private TextLanguages mTransVersion;

        private TextLanguages mTransSize;

        private TextLanguages mTransTime;

        private FirmwareUpgradeTipsTextStyle mTransReleaseNote;

        private Slider mTransSlider;

        private TextLanguages mTransProgress;

        /// <summary>
        /// The page currently shown by ShowPage, which hides it before showing the next one, so
        /// pages replace each other one at a time. It is null until the first switch, which the
        /// Unity null checks allow for.
        /// </summary>
        private GameObject mLastPage;
        
        /// <summary>
        /// True while an upgrade-result prompt from OnUpgradeStatus is open. ShowPage skips the
        /// network-error prompt while it is set, and the result prompt's callbacks clear it.
        /// </summary>
        private bool isShowUpgradeStatus;
        
        // Use this for initialization
        private void Awake()
        {
            // Init must come first because the handlers registered below read the fields it looks
            // up.
            this.Init();
            // Each registration here has a matching Unregister in OnDestroy using the same
            // handler, so adding a handler means adding both lines.
            EventMachine.Register(FUEventID.Event_UIChangeState, this.OnStateChange);
            EventMachine.Register(FUEventID.Event_UILastVersionInfo, this.OnUpdatedLastVersionInfo);    
            EventMachine.Register(FUEventID.Event_UIUpdateWaitDownInfo, this.OnUpdateWaitDownInfo);    
            EventMachine.Register(FUEventID.Event_UIUpdateWaitDownTips, this.OnUpdateWaitDownTips);    
            EventMachine.Register(FUEventID.Event_DownlaodProgress, this.OnUpdateDownProgress);    
            EventMachine.Register(FUEventID.Event_UIUpdateWaitInstallInfo, this.OnUpdateWaitInstallInfo); 
            EventMachine.Register(FUEventID.Event_UploadProgress, this.OnUpdateUploadProgress); 
            EventMachine.Register(FUEventID.Event_DeviceReBootProgress, this.OnRebootProgress); 
            EventMachine.Register(FUEventID.Event_UpgradeProgress, this.OnUpgradeProgress);   
            EventMachine.Register(FUEventID.Event_UpgradeStatus, this.OnUpgradeStatus);
            // Called with true for as long as this view lives; OnDestroy makes the same call with
            // false.
            Toast.HideResidentMessage(true);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(FUEventID.Event_UIChangeState, this.OnStateChange);
            EventMachine.Unregister(FUEventID.Event_UILastVersionInfo, this.OnUpdatedLastVersionInfo);
            EventMachine.Unregister(FUEventID.Event_UIUpdateWaitDownInfo, this.OnUpdateWaitDownInfo);
            EventMachine.Unregister(FUEventID.Event_UIUpdateWaitDownTips, this.OnUpdateWaitDownTips);
            EventMachine.Unregister(FUEventID.Event_DownlaodProgress, this.OnUpdateDownProgress);
            EventMachine.Unregister(FUEventID.Event_UIUpdateWaitInstallInfo, this.OnUpdateWaitInstallInfo);
            EventMachine.Unregister(FUEventID.Event_UploadProgress, this.OnUpdateUploadProgress);
            EventMachine.Unregister(FUEventID.Event_DeviceReBootProgress, this.OnRebootProgress);
            EventMachine.Unregister(FUEventID.Event_UpgradeProgress, this.OnUpgradeProgress);
            EventMachine.Unregister(FUEventID.Event_UpgradeStatus, this.OnUpgradeStatus);
            Toast.HideResidentMessage(false);
        }

        #region 按键响应
        /// <summary>
        /// Sends the exit request. The prompts raised in ShowPage and OnUpgradeStatus also end here
        /// when their exit action is taken.
        /// </summary>
        public void OnExit()
        {
            EventMachine.SendEvent(FUEventID.Event_UI2Exit);
        }

        /// <summary>
        /// This view does not change pages itself; any page change comes back only through
        /// OnStateChange.
        /// </summary>
        public void OnClickDown()
        {
            EventMachine.SendEvent(FUEventID.Event_UIClickDown);
        }

        public void OnClickUpdate()
        {
            EventMachine.SendEvent(FUEventID.Event_UIClickUpdate);
        }

        /// <summary>
        /// Hides the failed page directly and sends no event, so no state change is requested here.
        /// </summary>
        public void OnReTryUpgrade()
        {
            if (mPageUpdateFailed)
            {
                mPageUpdateFailed.SetActive(false);
            }
        }

        /// <summary>
        /// Hands connection to the common UI layer by asking it to open the connection module.
        /// </summary>
        public void OnConectDevice()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }
        #endregion

        #region EventCallback
        /// <summary>
        /// args[0] must be a boxed FirmwareUpgradeState, or the cast throws. A repeat of the
        /// current state is ignored, so ShowPage and its side effects, such as restarting the
        /// checking spinner, run only on a real change.
        /// </summary>
        public void OnStateChange(params object[] args)
        {
            FirmwareUpgradeState upgradeState = (FirmwareUpgradeState) args[0];
            if (upgradeState != m_currentState)
            {
                m_currentState = upgradeState;
                ShowPage(m_currentState, true);
            }
        }
        #endregion

        #region 固件升级相关页面接口
        #region Init

        private void Init()
        {
            // Every lookup follows the prefab hierarchy. If a child is renamed or moved, Find
            // returns null and the following .gameObject or GetComponent call throws, so these
            // paths must change together with the prefab.
            mCheckUISpriteAnim = transform.Find("PageChecking/Image").GetComponent<UISpriteAnimation>();
            mPageChecking = this.transform.Find("PageChecking").gameObject;
            mPageLastVersion = this.transform.Find("PageLastVersion").gameObject;
            mPageWaitDown = this.transform.Find("PageWaitDown").gameObject;
            mPageDowning = this.transform.Find("PageDowning").gameObject;
            mPageWaitInstall = this.transform.Find("PageWaitInstall").gameObject;
            mPageTranslatting = this.transform.Find("PageTranslatting").gameObject;
            mPageInstalling = this.transform.Find("PageInstalling").gameObject;
            mPageUpdateFailed = this.transform.Find("PageUpdateFailed").gameObject;
            mPageUpdateSuccess = this.transform.Find("PageUpdateSuccess").gameObject;
            mPageCheckFailed = this.transform.Find("PageCheckFailed").gameObject;

            // Pages start hidden, and ShowPage then reveals them one at a time through mLastPage.
            mPageChecking.SetActive(false);
            mPageLastVersion.SetActive(false);
            mPageWaitDown.SetActive(false);
            mPageDowning.SetActive(false);
            mPageWaitInstall.SetActive(false);
            mPageTranslatting.SetActive(false);
            mPageUpdateFailed.SetActive(false);
            mPageUpdateSuccess.SetActive(false);
            mPageCheckFailed.SetActive(false);
            // ShowPage resets the back button and the robot info node on every call; only the
            // transfer and install states lock or hide them.
            mExitBtn = this.transform.Find("TopBar").Find("BackButton").GetComponent<Button>();
            mConnectRoot = transform.Find("TopBar").Find("RobotInfoNode").gameObject;

            mLastVersionRoot = transform.Find("PageLastVersion/LastVersion").gameObject;
            mHadDownRoot = transform.Find("PageLastVersion/HadDownRoot").gameObject;
            mLastVersionText = transform.Find("PageLastVersion/LastVersion/text").GetComponent<TextLanguages>();
            mLastVersionVersion = transform.Find("PageLastVersion/HadDownRoot/version").GetComponent<TextLanguages>();
            mLastVersionSize = transform.Find("PageLastVersion/HadDownRoot/size").GetComponent<TextLanguages>();
            mLastVersionTime = transform.Find("PageLastVersion/HadDownRoot/time").GetComponent<TextLanguages>();
            mLastVersionReleaseNote = transform.Find("PageLastVersion/HadDownRoot/ScrollView/Viewport/viewcontent")
                .GetComponent<FirmwareUpgradeTipsTextStyle>();
            mWaitDownVersion = transform.Find("PageWaitDown/Root/version").GetComponent<TextLanguages>();
            mWaitDownSize = transform.Find("PageWaitDown/Root/size").GetComponent<TextLanguages>();
            mWaitDownTime = transform.Find("PageWaitDown/Root/time").GetComponent<TextLanguages>();
            mWaitDownReleaseNote = transform.Find("PageWaitDown/Root/ScrollView/Viewport/viewcontent")
                .GetComponent<FirmwareUpgradeTipsTextStyle>();
            mDownLoadSlider = transform.Find("PageDowning/Root").Find("Slider").GetComponent<Slider>();
            mDownVersion = transform.Find("PageDowning/Root/version").GetComponent<TextLanguages>();
            mDownSize = transform.Find("PageDowning/Root/size").GetComponent<TextLanguages>();
            mDownTime = transform.Find("PageDowning/Root/time").GetComponent<TextLanguages>();
            mDownReleaseNote = transform.Find("PageDowning/Root/ScrollView/Viewport/viewcontent")
                .GetComponent<FirmwareUpgradeTipsTextStyle>();
            mDownProgress = transform.Find("PageDowning/Root/downing").GetComponent<TextLanguages>();

            mWaitInstallBtn = transform.Find("PageWaitInstall/Root/ButtonOK").GetComponent<Button>();
            mWaitInstallVersion = transform.Find("PageWaitInstall/Root/version").GetComponent<TextLanguages>();
            mWaitInstallSize = transform.Find("PageWaitInstall/Root/size").GetComponent<TextLanguages>();
            mWaitInstallTime = transform.Find("PageWaitInstall/Root/time").GetComponent<TextLanguages>();
            mWaitInstallReleaseNote = transform.Find("PageWaitInstall/Root/ScrollView/Viewport/viewcontent")
                .GetComponent<FirmwareUpgradeTipsTextStyle>();
            WaitInstallTips = transform.Find("PageWaitInstall/Root/desc").GetComponent<TextLanguages>();
            mTransSlider = transform.Find("PageTranslatting/Root").Find("Slider").GetComponent<Slider>();
            mTransVersion = transform.Find("PageTranslatting/Root/version").GetComponent<TextLanguages>();
            mTransSize = transform.Find("PageTranslatting/Root/size").GetComponent<TextLanguages>();
            mTransTime = transform.Find("PageTranslatting/Root/time").GetComponent<TextLanguages>();
            mTransReleaseNote = transform.Find("PageTranslatting/Root/ScrollView/Viewport/viewcontent")
                .GetComponent<FirmwareUpgradeTipsTextStyle>();
            mTransProgress = transform.Find("PageTranslatting/Root/downing").GetComponent<TextLanguages>();
        }
        #endregion

        #region 页面切换
        /// <summary>
        /// Every call first restores the exit button and the robot info node, then the chosen case
        /// may lock them again, so no lock outlives its state. For example, going from
        /// UpLoadtoDevice to WaitInstall makes the exit button pressable again because the top
        /// lines run before the switch.
        /// </summary>
        private void ShowPage(FirmwareUpgradeState state, bool pShow)
        {
            mExitBtn.interactable = true;
            mExitBtn.gameObject.SetActive(true);
            mConnectRoot.gameObject.SetActive(true);
            switch (state)
            {
                // Besides switching pages, this restarts the spinner on every entry into the
                // checking state.
                case FirmwareUpgradeState.LoadCheckingCfg:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageChecking.SetActive(true);
                    mLastPage = mPageChecking;
                    if (mCheckUISpriteAnim != null)
                    {
                        mCheckUISpriteAnim.PlayReverse();
                    }

                    break;
                case FirmwareUpgradeState.LastVersion:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageLastVersion.SetActive(true);
                    mLastPage = mPageLastVersion;
                    break;
                // No page switch happens here: the previous page stays visible under a prompt
                // whose only action exits the module. The prompt is skipped while an
                // upgrade-result prompt is open, so the two do not stack.
                case FirmwareUpgradeState.LoadCheckCfgFailed:
                    if(!isShowUpgradeStatus)
                    {
                        InfoShow.ShowPrompt(Languages.GetTextByKey("firmware_upgrade_network_error"), () =>
                        {
                            this.OnExit();
                        }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("common_return_btn"));
                    }
                    break;
                case FirmwareUpgradeState.HaveNewCfgDown:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageWaitDown.SetActive(true);
                    mLastPage = mPageWaitDown;
                    break;
                case FirmwareUpgradeState.Downloading:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageDowning.SetActive(true);
                    mLastPage = mPageDowning;
                    break;
                case FirmwareUpgradeState.WaitInstall:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageWaitInstall.SetActive(true);
                    mLastPage = mPageWaitInstall;
                    break;
                // During transfer the back button stays visible but cannot be pressed, and the
                // robot info node is hidden.
                case FirmwareUpgradeState.UpLoadtoDevice:
                    mExitBtn.interactable = false;
                    mConnectRoot.gameObject.SetActive(false);
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageTranslatting.SetActive(true);
                    mLastPage = mPageTranslatting;
                    break;
                case FirmwareUpgradeState.DeviceUpgradeing:
                    mExitBtn.interactable = false;
                    mConnectRoot.gameObject.SetActive(false);
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageInstalling.SetActive(true);
                    mLastPage = mPageInstalling;
                    break;
                // Reuses the installing page and disables exit, but unlike the two states above it
                // leaves the robot info node visible.
                case FirmwareUpgradeState.WaitDeviceReboot:
                    mExitBtn.interactable = false;
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageInstalling.SetActive(true);
                    mLastPage = mPageInstalling;
                    break;
                // Any other state, including those without a page of their own, falls back to the
                // last-version page.
                default:
                    if (mLastPage)
                    {
                        mLastPage.SetActive(false);
                    }
                    mPageLastVersion.SetActive(true);
                    mLastPage = mPageLastVersion;
                    break;
            }
        }
        #endregion
        
        #region 界面更新

        /// <summary>
        /// args must be, in order: a float progress from 0 to 1, a string version, an int size in
        /// bytes, a string date and a string release note. A wrong boxed type throws
        /// InvalidCastException at its cast. The slider takes the progress unchanged, while the
        /// label truncates it, so 0.456 shows 45%.
        /// </summary>
        private void OnUpdateDownProgress(params object[] args)
        {
            float progress = (float) args[0];
            if (mDownLoadSlider != null)
            {
                mDownLoadSlider.value = progress;
            }

            string version = (string) args[1];
            int size = (int) args[2];
            string times = (string) args[3];
            string content = (string) args[4];
            // The size is bytes divided twice by 1024 and printed with the F format; 5242880 gives
            // 5.00MB under a culture with two default decimals. Slashes in the date become dots.
            this.SetContent(mDownVersion,
                string.Format("V{0} | {1:F}MB | {2}", version, size / 1024f / 1024f,
                    times.Replace('/', '.')));
            if (mDownReleaseNote)
            {
                mDownReleaseNote.SetContext(content);
            }

            int ppecent = (int) (progress * 100);
            if (mDownProgress)
            {
                // ppecent is a local of this call, so this callback writes the value computed
                // here, not one from a later progress event.
                mDownProgress.SetChangeCallback(() =>
                {
                    mDownProgress.GetComponent<Text>().text = string.Format("{0}%", ppecent);
                });
            }
        }

        /// <summary>
        /// args are (bool up to date, version, size in bytes, date, release note). An empty version
        /// or date gets placeholder text; a missing date ends up printed as 0.0.0 after the slash
        /// replacement.
        /// </summary>
        private void OnUpdatedLastVersionInfo(params object[] args)
        {
             bool isLast = (bool) args[0];
             string version = (string) args[1];
             int size = (int) args[2];
             string times = (string) args[3];
             string content = (string) args[4];
            if (string.IsNullOrEmpty(version))
            {
                version = "0.0.0";
            }

            if (string.IsNullOrEmpty(times))
            {
                times = "0/0/0";
            }

            // When up to date, only the message with the version is shown, and size, date and
            // notes are ignored. Otherwise the panel for the downloaded package is filled instead.
            if (isLast)
            {
                mLastVersionRoot.SetActive(true);
                mHadDownRoot.SetActive(false);
                if (mLastVersionText)
                {
                    mLastVersionText.SetChangeCallback(() =>
                    {
                        // The localized text is looked up inside the callback, so it is read when
                        // the callback runs rather than when the event arrives.
                        mLastVersionText.GetComponent<Text>().text = Languages.GetTextByKey("firmware_upgrade_lastversion_desc") +string.Format(" {0}", version);
                    });
                }
            }
            else
            {
                mLastVersionRoot.SetActive(false);
                mHadDownRoot.SetActive(true);
                this.SetContent(mLastVersionVersion,
                    string.Format("V{0} | {1:F}MB | {2}", version, size / 1024f / 1024f,
                        times.Replace('/', '.')));
                if (mLastVersionReleaseNote)
                {
                    mLastVersionReleaseNote.SetContext(content);
                }
            }
        }

        /// <summary>
        /// Uses the same formatting as the other info handlers, but the args start at index 0 with
        /// the version because no flag or progress comes first. No placeholder is applied here, so
        /// a null date throws at Replace.
        /// </summary>
        private void OnUpdateWaitDownInfo(params object[] args)
        {
            string version = (string) args[0];
            int size = (int) args[1];
            string times = (string) args[2];
            string content = (string) args[3];
            this.SetContent(mWaitDownVersion,
                string.Format("V{0} | {1:F}MB | {2}", version, size / 1024f / 1024f,
                    times.Replace('/', '.')));
            if (mWaitDownReleaseNote)
            {
                mWaitDownReleaseNote.SetContext(content);
            }
        }

        private void OnUpdateWaitDownTips(params object[] args)
        {
        }

        /// <summary>
        /// args[0] is the battery level and args[1] to args[4] are the package info. Levels from 1
        /// to 49 turn the tip red and disable the install button. Levels of 50 or more, and also 0
        /// or below, show the tip grey-blue and enable the button. So 30 blocks the install, while
        /// 0 allows it.
        /// </summary>
        private void OnUpdateWaitInstallInfo(params object[] args)
        {
            int battery = (int) args[0];
            if (WaitInstallTips)
            {
                if (battery >= 50 || battery <= 0)
                {
                    WaitInstallTips.SetChangeCallback(() =>
                    {
                        WaitInstallTips.GetComponent<Text>().text =
                            string.Format("<color=#607280FF>{0}</color>", Languages.GetTextByKey("firmware_upgrade_install_upgrade_battery_tips"));
                    });
                    // The button is only changed when the tip label was found; if the label is
                    // missing, the button keeps its previous state.
                    mWaitInstallBtn.interactable = true;
                }
                else
                {
                    WaitInstallTips.SetChangeCallback(() =>
                    {
                        WaitInstallTips.GetComponent<Text>().text =
                            string.Format("<color=#FF0000FF>{0}</color>", Languages.GetTextByKey("firmware_upgrade_install_upgrade_battery_tips"));
                    });
                    mWaitInstallBtn.interactable = false;
                }
            }

            string version = (string) args[1];
            int size = (int) args[2];
            string times = (string) args[3];
            string content = (string) args[4];
            this.SetContent(mWaitInstallVersion,
                string.Format("V{0} | {1:F}MB | {2}", version, size / 1024f / 1024f,
                    times.Replace('/', '.')));
            if (mWaitInstallReleaseNote)
            {
                mWaitInstallReleaseNote.SetContext(content);
            }
        }

        /// <summary>
        /// Unlike the download handler, progress here arrives as an int percent. The slider divides
        /// it by 100 (37 gives 0.37), and the label prints it unchanged.
        /// </summary>
        private void OnUpdateUploadProgress(params object[] args)
        {
            int progress = (int) args[0];
            if (mTransSlider != null)
            {
                mTransSlider.value = progress / 100f;
            }

            string version = (string) args[1];
            int size = (int) args[2];
            string times = (string) args[3];
            string content = (string) args[4];
            this.SetContent(mTransVersion,
                string.Format("V{0} | {1:F}MB | {2}", version, size / 1024f / 1024f,
                    times.Replace('/', '.')));
            if (mTransReleaseNote)
            {
                mTransReleaseNote.SetContext(content);
            }

            int ppecent = progress;
            if (mTransProgress)
            {
                mTransProgress.SetChangeCallback(() =>
                {
                    mTransProgress.GetComponent<Text>().text = string.Format("{0}%", ppecent);
                });
            }
        }

        /// <summary>
        /// Shared by all the info handlers. It skips a missing label and routes the final string
        /// through the label's change callback instead of writing the Text directly.
        /// </summary>
        private void SetContent(TextLanguages pText, string content)
        {
            if (pText)
            {
                pText.SetChangeCallback(() =>
                {
                    pText.GetComponent<Text>().text = content;
                });
            }
        }

        private void OnUpgradeProgress(params object[] args)
        {
        }

        private void OnRebootProgress(params object[] args)
        {

        }

        /// <summary>
        /// args[0] is an int where only 1 means success; any other value is treated as failure. The
        /// flag is set before the prompt opens, so a check-failed state arriving meanwhile does not
        /// raise its own prompt.
        /// </summary>
        private void OnUpgradeStatus(params object[] args)
        {
            isShowUpgradeStatus = true;
            bool isSuccess = (int)args[0] == 1;
            if (isSuccess)
            {
                // Confirming the success prompt clears the flag and then exits.
                InfoShow.ShowPrompt(Languages.GetTextByKey("firmware_upgrade_suc_desc"), () =>
                {        
                    isShowUpgradeStatus = false;       
                    this.OnExit();
                }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("common_confirm"));
            }
            else
            {
                // The failure prompt has two actions: the first callback only clears the flag and
                // leaves the view open, while the second clears it and exits.
                InfoShow.ShowSelectPrompt(Languages.GetTextByKey("firmware_upgrade_faild_desc"),
                    () =>
                    {
                        isShowUpgradeStatus = false;
                    }, () =>
                {
                    isShowUpgradeStatus = false;
                    this.OnExit();
                }, Languages.GetTextByKey("firmware_upgrade_faild_title"),
                    Languages.GetTextByKey("firmware_upgrade_faild_return_btn"),
                    Languages.GetTextByKey("firmware_upgrade_faild_retry_btn"));
                   
            }
        }
        
        #endregion
        #endregion
    }
}
