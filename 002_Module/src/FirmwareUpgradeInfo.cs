/*
 * Shows a compact firmware-upgrade status badge driven by events. Start finds the child widgets,
 * builds a paused looping fade on the tips light, and registers for state-change and
 * download-progress events. It then asks for the current state so the badge fills in right away.
 * OnStateChange resets the badge to hidden, still and blue, then shows the parts each state needs
 * and sizes the background to the text. OnUpdateDownloadProgress appends a percentage, and
 * OnDestroy removes both registrations.
 */
using DG.Tweening;
using Module.FirmwareUpgrade;
using UnityEngine;
using UnityEngine.UI;

public class FirmwareUpgradeInfo : MonoBehaviour
{
    /// <summary>
    /// Starts at the enum's default value, so an incoming state equal to that value is ignored
    /// until some other state has arrived.
    /// </summary>
    FirmwareUpgradeState m_currentState;
    private Image mInfoBackground;
    private Image mInfoTipsLight;
    private TextLanguages mInfoStatusText;
    private CanvasGroup mLightCanvasGroup;

    private TextLanguages mActionText;
    public Sprite mUpdateGreen;
    public Sprite mUpdateRed;
    public Sprite mUpdateBlue;

    private DG.Tweening.Tweener mFadeTweener;

    void Start()
    {
        mInfoBackground = this.transform.Find("ImageBg").GetComponent<Image>();
        mInfoTipsLight = this.transform.Find("ImageBg/ImageTips").GetComponent<Image>();
        mInfoStatusText = this.transform.Find("ImageBg/TextStatus").GetComponent<TextLanguages>();
        mActionText = this.transform.Find("ImageBg/ActionText").GetComponent<TextLanguages>();
        mLightCanvasGroup = this.transform.Find("ImageBg/ImageTips").GetComponent<CanvasGroup>();
        // Fades the group's alpha to 0.2 over one second and back again, looping forever (-1
        // loops, Yoyo). It is paused at once so the light only pulses in states that call Play.
        mFadeTweener = mLightCanvasGroup.DOFade(0.2f, 1f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        mFadeTweener.Pause();
        COMMON.EventMachine.Register(FUEventID.Event_UIChangeState, OnStateChange);
        COMMON.EventMachine.Register(FUEventID.Event_DownlaodProgress, OnUpdateDownloadProgress);
        // Sent only after both registrations, so a reply arrives at OnStateChange instead of being
        // missed.
        COMMON.EventMachine.SendEvent(FUEventID.Event_GetCurrentState);
    }

    private void OnDestroy()
    {
        COMMON.EventMachine.Unregister(FUEventID.Event_UIChangeState, OnStateChange);
        COMMON.EventMachine.Unregister(FUEventID.Event_DownlaodProgress, OnUpdateDownloadProgress);
    }

    void Update() { }

    public void OnStateChange(params object[] args)
    {
        // Expects the state in args[0] and a boxed bool in args[1]. A shorter array or other types
        // make these casts throw.
        FirmwareUpgradeState state = (FirmwareUpgradeState)args[0];
        bool isCurTrans = (bool)args[1];
        //1.更新操作状态栏
        if (state != this.m_currentState)
        {
            this.m_currentState = state;
            mInfoBackground.gameObject.SetActive(false);
            // Pausing leaves the alpha wherever the tween stopped, so the next line puts the light
            // back to fully opaque.
            mFadeTweener.Pause();
            mLightCanvasGroup.alpha = 1f;
            mInfoTipsLight.sprite = mUpdateBlue;
            switch (state)
            {
                case FirmwareUpgradeState.LastVersion:
                    break;
                case FirmwareUpgradeState.HaveNewCfgDown:
                    mInfoBackground.gameObject.SetActive(true);
                    mInfoStatusText.Key = "firmware_upgrade_waitdown_title";
                    mActionText.gameObject.SetActive(true);
                    mActionText.Key = "firmwareUpgrade_stateInfo_text_download";
                    break;
                case FirmwareUpgradeState.Downloading:
                    // A download that isCurTrans marks false leaves the badge hidden.
                    if (isCurTrans)
                    {
                        mInfoBackground.gameObject.SetActive(true);
                        mInfoStatusText.Key = "firmware_upgrade_setting_label_downing";
                        // Appends "0%" to whatever the Text holds after the key is assigned.
                        mInfoStatusText.GetComponent<Text>().text += "0%";
                        mActionText.gameObject.SetActive(false);
                        mFadeTweener.Play();
                    }
                    break;
                case FirmwareUpgradeState.WaitInstall:
                    mInfoBackground.gameObject.SetActive(true);
                    mInfoStatusText.Key = "firmware_upgrade_setting_label_upgrade";
                    mActionText.gameObject.SetActive(false);
                    break;
                case FirmwareUpgradeState.UpLoadtoDevice:
                    mInfoBackground.gameObject.SetActive(true);
                    mInfoStatusText.Key = "firmware_upgrade_setting_label_upgrading";
                    mActionText.gameObject.SetActive(false);
                    mFadeTweener.Play();
                    break;
                case FirmwareUpgradeState.DeviceUpgradeing:
                    mInfoBackground.gameObject.SetActive(true);
                    mInfoStatusText.Key = "firmware_upgrade_setting_label_upgrading";
                    mActionText.gameObject.SetActive(false);
                    mFadeTweener.Play();
                    break;
                case FirmwareUpgradeState.WaitDeviceReboot:
                    mInfoBackground.gameObject.SetActive(true);
                    mInfoStatusText.Key = "firmware_upgrade_setting_label_upgrading";
                    mActionText.gameObject.SetActive(false);
                    break;
                case FirmwareUpgradeState.LoadCheckingCfg:
                    break;
                case FirmwareUpgradeState.LoadCheckCfgFailed:
                    break;
            }
            //动态设置状态文字的背景大小
            float textW = mInfoStatusText.GetComponent<Text>().preferredWidth;
            mInfoBackground.rectTransform.sizeDelta = new Vector2(textW + 112, 72);
        }
    }

    public void OnUpdateDownloadProgress(params object[] args)
    {
        // Truncates rather than rounds: 0.456 becomes 45.6, then 45. args[0] must be a boxed
        // float.
        int progress = (int)((float)args[0] * 100);
        mInfoStatusText.Key = "firmware_upgrade_setting_label_downing";
        Text infoText = mInfoStatusText.GetComponent<Text>();
        // The background width is not recalculated here, so a longer percentage text keeps the
        // size set by the last state change.
        infoText.text = infoText.text + progress + "%";
        mActionText.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Logic_FirmwareUpgrade, new object[] { true });
    }
}
