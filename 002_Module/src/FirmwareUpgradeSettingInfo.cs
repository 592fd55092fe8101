/*
 * Drives the firmware section of a settings panel: a status line with a pulsing tips light, plus
 * sibling labels for the cached app firmware version and the device version. Awake finds these
 * widgets, builds a paused fade and registers three events. It then requests the current state,
 * the device config and the app cache config. Each handler updates one piece of cached text
 * (status key, device version or cache version), and each calls UpdateStateTips, which redraws
 * everything from those cached values.
 */
using DG.Tweening;
using Module.FirmwareUpgrade;
using UnityEngine;
using UnityEngine.UI;

public class FirmwareUpgradeSettingInfo : MonoBehaviour
{
    FirmwareUpgradeState m_currentState;
    private Image mInfoTipsLight;
    private Text mInfoStatusText;
    private CanvasGroup mLightCanvasGroup;
    private Text mAppCacheVersionLabel;
    private Text mDeviceVersionLabel;
    public Sprite mUpdateBlue;
    public Sprite mUpdateGreen;
    public Sprite mUpdateRed;
    private DG.Tweening.Tweener mFadeTweener;

    /// <summary>
    /// Shown until a device config reply reports success.
    /// </summary>
    private string mDeviceVersion = "N/A";
    /// <summary>
    /// Holds a localization key, not display text; an empty key hides the status line.
    /// </summary>
    private string mStateTipsText = "firmware_upgrade_setting_label_checking";
    private string mAppCacheVersion = "未下载";
    /// <summary>
    /// "00.00.00" is the marker for no cached download; both OnGetAppCacheCfgEvent and the label
    /// callback compare against it.
    /// </summary>
    private string mAppDownVersion = "00.00.00";

    void Awake()
    {
        mInfoTipsLight = this.transform.Find("Textversion/ImageTips").GetComponent<Image>();
        mInfoStatusText = this.transform.Find("Textversion").GetComponent<Text>();
        mAppCacheVersionLabel = this.transform.parent.Find("FirmwareCacheNode/Textversion").GetComponent<Text>();
        mDeviceVersionLabel = this.transform.parent.Find("FirmwareDeviceNode/Textversion").GetComponent<Text>();

        // Fades the Image's own alpha, unlike the badge's CanvasGroup fade.
        mFadeTweener = mInfoTipsLight.DOFade(0.2f, 1f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        mFadeTweener.Pause();
        COMMON.EventMachine.Register(FUEventID.Event_UIChangeState, OnStateChange);
        COMMON.EventMachine.Register(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
        COMMON.EventMachine.Register(FUEventID.Event_UIUpdateAppCacheVersion, OnGetAppCacheCfgEvent);
        COMMON.EventMachine.SendEvent(FUEventID.Event_GetCurrentState);
        COMMON.EventMachine.SendEvent(FUEventID.Event_GetDeviceCfg);
        COMMON.EventMachine.SendEvent(FUEventID.Event_GetAppCacheCfg);

        // Draws the cached defaults immediately, so before any state arrives the checking key is
        // shown.
        UpdateStateTips();
    }

    private void OnDestroy()
    {
        COMMON.EventMachine.Unregister(FUEventID.Event_UIChangeState, OnStateChange);
        COMMON.EventMachine.Unregister(FUEventID.Event_GetDeviceCfgFinish, OnGetDeviceCfgEvent);
        COMMON.EventMachine.Unregister(FUEventID.Event_UIUpdateAppCacheVersion, OnGetAppCacheCfgEvent);
    }

    public void OnStateChange(params object[] args)
    {
        FirmwareUpgradeState state = (FirmwareUpgradeState)args[0];
        //1.更新操作状态栏
        if (state != this.m_currentState)
        {
            this.m_currentState = state;
            // Every new state starts with the pulse paused, the blue sprite and the light hidden.
            // UpdateStateTips re-shows the light only when the state sets a non-empty key.
            mFadeTweener.Pause();
            mInfoTipsLight.sprite = mUpdateBlue;
            mInfoTipsLight.gameObject.SetActive(false);
            switch (state)
            {
                case FirmwareUpgradeState.LastVersion:
                    mStateTipsText = "";
                    break;
                case FirmwareUpgradeState.LoadCheckingCfg:
                    mFadeTweener.Play();
                    mStateTipsText = "firmware_upgrade_setting_label_checking";
                    break;
                case FirmwareUpgradeState.LoadCheckCfgFailed:
                    mStateTipsText = "";
                    break;
                case FirmwareUpgradeState.HaveNewCfgDown:
                    mStateTipsText = "firmware_upgrade_setting_label_down";
                    break;
                case FirmwareUpgradeState.Downloading:
                    mStateTipsText = "firmware_upgrade_setting_label_downing";
                    mFadeTweener.Play();
                    break;
                case FirmwareUpgradeState.WaitInstall:
                    mStateTipsText = "firmware_upgrade_setting_label_upgrade";
                    break;
                case FirmwareUpgradeState.UpLoadtoDevice:
                    mStateTipsText = "";
                    mFadeTweener.Play();
                    break;
                case FirmwareUpgradeState.DeviceUpgradeing:
                    mStateTipsText = "";
                    mFadeTweener.Play();
                    break;
                case FirmwareUpgradeState.WaitDeviceReboot:
                    mStateTipsText = "";
                    break;
            }

            UpdateStateTips();
        }
    }

    public void OnUpdateDownloadProgress(params object[] args)
    {
        float progress = (float)args[0];
    }

    private void OnGetDeviceCfgEvent(params object[] args)
    {
        CheckingState result = (CheckingState)args[0];
        // Any result other than CheckSuccece shows "N/A". args[1] is read only on success.
        if (result != CheckingState.CheckSuccece)
        {
            mDeviceVersion = "N/A";
        }
        else
        {
            string version = (string)args[1];
            mDeviceVersion = version;
        }
        UpdateStateTips();
    }

    private void OnGetAppCacheCfgEvent(params object[] args)
    {
        mAppDownVersion = (string)args[0];
        // The raw version is kept in mAppDownVersion for the label callback, while
        // mAppCacheVersion holds what is written directly.
        if (mAppDownVersion == "00.00.00")
        {
            mAppCacheVersion = "未下载";
        }
        else
        {
            mAppCacheVersion = mAppDownVersion;
        }
        UpdateStateTips();
    }

    public void OnClick()
    {
        COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_FirmwareUpgrade, new object[] { true });
    }

    private void UpdateStateTips()
    {
        if (string.IsNullOrEmpty(mStateTipsText))
        {
            // Only the text is hidden here; the light keeps whatever visibility OnStateChange gave
            // it.
            mInfoStatusText.gameObject.SetActive(false);
        }
        else
        {
            mInfoTipsLight.gameObject.SetActive(true);
            mInfoStatusText.gameObject.SetActive(true);
            TextLanguages textlanguages = mInfoStatusText.GetComponent<TextLanguages>();
            // Adds the localization component on demand so that assigning a key works even if the
            // label was built without one.
            if (textlanguages == null)
            {
                textlanguages = mInfoStatusText.gameObject.AddComponent<TextLanguages>();
            }
            textlanguages.Key = mStateTipsText;
        }
        mAppCacheVersionLabel.text = mAppCacheVersion;
        mDeviceVersionLabel.text = mDeviceVersion;

        TextLanguages textlanguages1 = mAppCacheVersionLabel.GetComponent<TextLanguages>();
        if (textlanguages1 == null)
        {
            textlanguages1 = mAppCacheVersionLabel.gameObject.AddComponent<TextLanguages>();
        }
        // The callback rewrites the cache label from mAppDownVersion. The marker value becomes the
        // localized not-downloaded text; anything else is shown as the version itself. It is
        // registered again on every redraw.
        textlanguages1.SetChangeCallback(delegate {
            if (mAppDownVersion.Equals("00.00.00"))
            {
                mAppCacheVersionLabel.text = COMMON.Languages.GetTextByKey("firmware_upgrade_setting_label_not_down");
            }
            else
            {
                mAppCacheVersionLabel.text = mAppDownVersion;
            }
        });
    }
}
