/*
 * Runs a Unity UI panel for a repeated firmware upgrade test whose logic and counters live in a
 * SystemUpgradeTestTool component on LogicRoot. Awake finds or adds that component, hooks its
 * state-change and log callbacks, and draws the current state at once. From then on the component
 * pushes each new state through StateChange. StateChange first resets every control to a visible,
 * enabled baseline, then a switch disables or relabels controls for that state. The panel's UI
 * handlers write settings back into the component's public fields and forward button clicks to it.
 * The two version dropdowns are filled from the component's version list in reverse order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngineEx;
using LOGIC;
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Module.InnerTools.View
{
    public class ViewUpgradeTestTool : UITool
    {
        /// <summary>
        /// Shared logic component; it sits on LogicRoot rather than on this panel, so its state and
        /// counters survive this view being destroyed and reopened.
        /// </summary>
        private SystemUpgradeTestTool mSystemTestTool;
        /// <summary>
        /// Set on the first InitVersionListUI call so the default dropdown fill happens at most
        /// once per view instance.
        /// </summary>
        private bool misInit = false;
        public override string GetName()
        {
            return "升级测试工具";
        }

        /// <summary>
        /// Find-or-add means every opening of the panel reuses one component. The callbacks are
        /// assigned with '=', so only the most recently woken view receives them.
        /// </summary>
        private void Awake()
        {
            mSystemTestTool = LogicRoot.Instance.GetComponent<SystemUpgradeTestTool>();
            if (mSystemTestTool == null)
            {
                mSystemTestTool = LogicRoot.Instance.gameObject.AddComponent<SystemUpgradeTestTool>();
            }
            mSystemTestTool.StateChangeCallback = StateChange;
            // Draws the component's current state immediately, since a test may already be running
            // when the panel opens.
            StateChange(mSystemTestTool.mUpgradeState);
            mSystemTestTool.LogCallBack = LogCallback;
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnCreateUIView);
        }
        /// <summary>
        /// Clearing the callbacks stops the component from calling into this destroyed panel; the
        /// event unregistration mirrors the registration in Awake.
        /// </summary>
        private void OnDestroy() {
            mSystemTestTool.LogCallBack = null;
            mSystemTestTool.StateChangeCallback = null;
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnCreateUIView);
        }
        private void OnCreateUIView(params object[] args)
        {
            // Moves the grandparent to the end of its siblings, which in uGUI renders it on top,
            // so the tool stays above any newly opened UI view.
            this.transform.parent.parent.SetAsLastSibling();
        }

         /// <summary>
         /// Runs only from the eInit case, after StateChange's baseline has shown the version
         /// selectors and buttons, so in eInit those nodes end up hidden again.
         /// </summary>
         private void InitUI()
         {
            transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().text = mSystemTestTool.mRepeatNum.ToString();
            transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().isOn = mSystemTestTool.mFaildExit;
            transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().isOn = mSystemTestTool.mTwoVersionExchange;
            transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(false);
            transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(false);
            transform.Find("Viewport/Content/DownButton").gameObject.SetActive(false);
            transform.Find("Viewport/Content/UpButton").gameObject.SetActive(false);
            transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = "初始化...";
            Debuger.Log("log_ver1.0", "InitUI");
        }

         /// <summary>
         /// Only status 0 does anything: the tip's CanvasGroup fades in over 0.2s, holds for 1.5s,
         /// then fades out over 0.2s, 1.9s in total. If the tip node has no CanvasGroup, no
         /// animation plays.
         /// </summary>
         private void LogCallback(int status)
         {
             if (status == 0)
             {
                 CanvasGroup ersonIdNodeFadeCanvasGroup =
                     transform.Find("Viewport/Content/FaildExitSwitch/DownTIps").GetComponent<CanvasGroup>();
                 if (ersonIdNodeFadeCanvasGroup == null)
                 {
                     return;
                 }
                 Sequence imgTipsOpenAni = DOTween.Sequence();
                 Tweener appendA = ersonIdNodeFadeCanvasGroup.DOFade(1, 0.2f);
                 imgTipsOpenAni.Append(appendA);
                 imgTipsOpenAni.AppendInterval(1.5f);
                 Tweener appendB = ersonIdNodeFadeCanvasGroup.DOFade(0, 0.2f);
                 imgTipsOpenAni.Append(appendB);
             }
         }

        /// <summary>
        /// The code above the switch is a baseline: settings copied from the component, all nodes
        /// visible, all controls interactable. Each case then states only its differences, so a new
        /// state must turn off whatever it needs itself. An unknown state throws after the baseline
        /// has already been applied.
        /// </summary>
        private void StateChange(SystemUpgradeTestTool.UpgradeState state)
        {
            transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().text = mSystemTestTool.mRepeatNum.ToString();
            transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().isOn = mSystemTestTool.mFaildExit;
            transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().isOn = mSystemTestTool.mTwoVersionExchange;
            transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(true);
            transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(true);
            transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().interactable = true;
            transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().interactable = true;
            transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().interactable = true;
            transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = true;
            transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = true;
            // Both selectors show only in two-version exchange mode; in single mode only the
            // low-version selector appears.
            if (mSystemTestTool.mTwoVersionExchange)
            {
                transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(false);
            }
            transform.Find("Viewport/Content/DownButton").GetComponent<Button>().interactable =true;
            transform.Find("Viewport/Content/UpButton").GetComponent<Button>().interactable =true;
            transform.Find("Viewport/Content/DownButton").gameObject.SetActive(true);
            transform.Find("Viewport/Content/UpButton").gameObject.SetActive(true);

            switch (state)
            {
                case SystemUpgradeTestTool.UpgradeState.eInit:
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    InitUI();
                    break;
                // Upgrade stays disabled until a package exists; Download remains enabled.
                case SystemUpgradeTestTool.UpgradeState.eWaitDownload:
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    InitVersionListUI();
                    transform.Find("Viewport/Content/UpButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = "请下载固件包";
                    break;
                // Rebuilds the dropdowns so they keep the chosen versions, then locks every
                // setting and both buttons while the download runs.
                case SystemUpgradeTestTool.UpgradeState.eDownloading:
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    UpdateVersionList();
                    transform.Find("Viewport/Content/DownButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/UpButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = "正在下载固件包...";
                    transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().interactable = false;
                    transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().interactable = false;
                    transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().interactable = false;
                    transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = false;
                    transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = false;
                    break;
                // The mirror of eWaitDownload: Download is disabled and Upgrade is enabled.
                case SystemUpgradeTestTool.UpgradeState.eWaitUpgrade:
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    InitVersionListUI();
                    transform.Find("Viewport/Content/DownButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = "等待升级";
                    break;
                case SystemUpgradeTestTool.UpgradeState.eUpgrading:
                    UpdateVersionList();
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    transform.Find("Viewport/Content/DownButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/UpButton").GetComponent<Button>().interactable = false;
                    // In exchange mode one loop takes two upgrades, so the loop number is
                    // (upgrades + 1) / 2 with integer division. For example, 5 upgrades give loop
                    // 3, 4 give loop 2, and 1 gives loop 1. In single mode the loop number equals
                    // the upgrade count.
                    int newUpgradeIndex = 0;
                    if (mSystemTestTool.mTwoVersionExchange)
                    {
                        newUpgradeIndex = (mSystemTestTool.mUpgradeNum + 1) / 2;
                    }
                    else
                    {
                        newUpgradeIndex = mSystemTestTool.mUpgradeNum;
                    }
                    string newDesc1 = "正在升级...\n" + string.Format("第 {0} 次循环\n", newUpgradeIndex) + "升级次数：" +
                                      mSystemTestTool.mUpgradeNum
                                      + "      升级成功次数：" + mSystemTestTool.mSuccessNum
                                      + "       升级失败次数" + mSystemTestTool.mFaildNum
                                      + "       传输失败次数" + mSystemTestTool.mTransporFaildNum + "\n";
                    newDesc1 += "小车固件版本:" + mSystemTestTool.mDeviceVersion;
                    transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = newDesc1;
                    transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().interactable = false;
                    transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().interactable = false;
                    transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().interactable = false;
                    transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = false;
                    transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>().interactable = false;
                    break;
                // Both buttons are disabled, but unlike eUpgrading the settings controls keep the
                // baseline's interactable state.
                case SystemUpgradeTestTool.UpgradeState.eUpgradFinish:
                    Debuger.Log("log_ver1.0", "状态更新:" + state);
                    transform.Find("Viewport/Content/DownButton").GetComponent<Button>().interactable = false;
                    transform.Find("Viewport/Content/UpButton").GetComponent<Button>().interactable = false;
                    // Uses the same loop-number rule as the eUpgrading case.
                    int finishIndex = 0;
                    if (mSystemTestTool.mTwoVersionExchange)
                    {
                        finishIndex = (mSystemTestTool.mUpgradeNum + 1) / 2;
                    }
                    else
                    {
                        finishIndex = mSystemTestTool.mUpgradeNum;
                    }
                    string newDesc = "升级完成\n" + string.Format("第 {0} 次循环\n", finishIndex) + "升级次数：" +
                                     mSystemTestTool.mUpgradeNum
                                     + "      升级成功次数：" + mSystemTestTool.mSuccessNum
                                     + "       升级失败次数" + mSystemTestTool.mFaildNum
                                     + "       传输失败次数" + mSystemTestTool.mTransporFaildNum + "\n";
                    newDesc += "小车固件版本:" + mSystemTestTool.mDeviceVersion;
                    transform.Find("Viewport/Content/InfoNode").GetComponent<Text>().text = newDesc;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("state", state, null);
            }
        }

        void Start()
        {
            
        }

        /// <summary>
        /// int.Parse throws on empty, non-numeric or out-of-int-range text, so the repeat count
        /// only changes when the field holds a valid int.
        /// </summary>
        public void OnChangeNum()
        {
            mSystemTestTool.mRepeatNum = int.Parse(transform.Find("Viewport/Content/TimesSetNode/InputField").GetComponent<InputField>().text);
            Debuger.Log("log_ver1.0", "设置重复次数:" + mSystemTestTool.mRepeatNum);
        }

        /// <summary>
        /// Upgrade, download and device-log clicks are passed straight to the component.
        /// </summary>
        public void OnClickUpgrade()
        {
            mSystemTestTool.OnClickUpgrade();
        }

        public void OnClickDownload()
        {
            mSystemTestTool.OnClickDowload();
        }
        
        public void OnClickDownloadDeviceLog()
        {
            mSystemTestTool.OnDownDeviceLog();
        }

        /// <summary>
        /// Reads both dropdowns even when the high selector is hidden, so each needs at least one
        /// option. The component is only told about the change in the two waiting states, so a
        /// running download or upgrade keeps its versions.
        /// </summary>
        public void OnChangeVersion()
        {
            var lowDropDown = transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            var highDropDown = transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            mSystemTestTool.mLowVersion = lowDropDown.options[lowDropDown.value].text;
            mSystemTestTool.mHighVersion = highDropDown.options[highDropDown.value].text;
            if (mSystemTestTool.mUpgradeState == SystemUpgradeTestTool.UpgradeState.eWaitDownload ||
                mSystemTestTool.mUpgradeState == SystemUpgradeTestTool.UpgradeState.eWaitUpgrade)
            {
                mSystemTestTool.OnChangeVersion();
            }
        }

        /// <summary>
        /// Captures the dropdown selections before switching mode, so both version fields are
        /// current whichever branch runs.
        /// </summary>
        public void OnTwoExchangeToggle()
        {
            var lowDropDown = transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            var highDropDown = transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            mSystemTestTool.mLowVersion = lowDropDown.options[lowDropDown.value].text;
            mSystemTestTool.mHighVersion = highDropDown.options[highDropDown.value].text;
            mSystemTestTool.mTwoVersionExchange = transform.Find("Viewport/Content/TwoExchangeSwitch/Toggle").GetComponent<Toggle>().isOn;
            if (mSystemTestTool.mTwoVersionExchange)
            {
                transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Viewport/Content/FirmwareLowVersionSelectNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/FirmwareHightVersionSelectNode").gameObject.SetActive(false);
                // In single-version mode the high version is forced to equal the low one, so the
                // component sees an identical pair.
                mSystemTestTool.mHighVersion = mSystemTestTool.mLowVersion;
            }
            if (mSystemTestTool.mUpgradeState == SystemUpgradeTestTool.UpgradeState.eWaitDownload ||
                mSystemTestTool.mUpgradeState == SystemUpgradeTestTool.UpgradeState.eWaitUpgrade)
            {
                mSystemTestTool.OnChangeVersion();
            }
        }

        public void OnFailExitToggle()
        {
            // Stores the toggle's value in the component's mFaildExit flag.
            mSystemTestTool.mFaildExit = transform.Find("Viewport/Content/FaildExitSwitch/Toggle").GetComponent<Toggle>().isOn;
        }

        /// <summary>
        /// Fills the dropdowns once per view. The flag is set before any check, so if the version
        /// list is still empty on the first call, this method does not fill them later.
        /// </summary>
        private void InitVersionListUI()
        {
            if (misInit) {
                return;
            }
            misInit = true;
            // When the kept logic component already holds chosen versions, show those instead of
            // the default picks.
            if (!string.IsNullOrEmpty(mSystemTestTool.mLowVersion))
            {
                // Versions already chosen in the component take priority over the default picks
                // below.
                UpdateVersionList();
                return;
            }
            var lowDropDown = transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            lowDropDown.options.Clear();
            var highDropDown = transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            highDropDown.options.Clear();
            var lowOptList = new List<string>();
            if (mSystemTestTool.mVersionFileList.Count > 0)
            {
                // Options are listed from the last file to the first. For files [A, B, C] the
                // options become [C, B, A]; low then selects B (index 1) and high selects C (index
                // 0).
                for (int i = mSystemTestTool.mVersionFileList.Count-1; i >= 0; i--)
                {
                    lowOptList.Add(mSystemTestTool.mVersionFileList[i].product_version);
                }
                lowDropDown.AddOptions(lowOptList);
                highDropDown.AddOptions(lowOptList);
                lowDropDown.value = 1;
                highDropDown.value = 0;
            }
        }

        /// <summary>
        /// Rebuilds both dropdowns in the same reversed order and selects the options whose text
        /// equals mLowVersion and mHighVersion. A version with no match leaves its index at 0, the
        /// last file. With duplicate texts, the match nearest the end of the options wins.
        /// </summary>
        private void UpdateVersionList()
        {
            var lowDropDown = transform.Find("Viewport/Content/FirmwareLowVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            lowDropDown.options.Clear();
            var highDropDown = transform.Find("Viewport/Content/FirmwareHightVersionSelectNode/Dropdown").GetComponent<Dropdown>();
            highDropDown.options.Clear();
            int lowIndex = 0;
            int hightIndex = 0;
            var optList = new List<string>();
            // i is the option's position as j walks the file list backwards. For files [A, B, C]
            // with low A and high C, the options are [C, B, A], giving lowIndex 2 and hightIndex
            // 0.
            int i = 0;
            for (int j = mSystemTestTool.mVersionFileList.Count-1; j >= 0; j--)
            {
                optList.Add(mSystemTestTool.mVersionFileList[j].product_version);
                if (mSystemTestTool.mVersionFileList[j].product_version.Equals(mSystemTestTool.mLowVersion))
                {
                    lowIndex = i;
                }
                if (mSystemTestTool.mVersionFileList[j].product_version.Equals(mSystemTestTool.mHighVersion))
                {
                    hightIndex = i;
                }
                i++;
            }
            lowDropDown.AddOptions(optList);
            highDropDown.AddOptions(optList);
            lowDropDown.value = lowIndex;
            highDropDown.value = hightIndex;
        }
    }
}
