using Base.CONTROL;
using BRIREREL;
using COMMON;
using UI;
using UnityEngine.UI;

namespace Module.ArmorAddress.View
{
    /// <summary>
    /// Armor addressing (MT_ArmorAddress): opening puts the robot's armor into ID reset, where the user
    /// hits each armor as it lights; "ButtonSkip" skips the lit one. When the robot reports the reset done
    /// (BRIRERELArmorResetStatus), "ButtonOk" shows and reports the guidance step "AmorAddress" done.
    /// "ButtonClose" leaves; closing before the end cancels the reset.
    /// </summary>
    public class ViewArmorAddress : UIView
    {
        private IControl mControl;
        private bool mIsDone;

        private void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            transform.Find("ButtonSkip").GetComponent<Button>().onClick.AddListener(OnSkipButtonClick);
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
            transform.Find("ButtonOk").GetComponent<Button>().onClick.AddListener(OnOkButtonClick);
            transform.Find("ButtonOk").gameObject.SetActive(false);
            transform.Find("Text").GetComponent<Text>().text = Languages.GetTextByKey("armor_address_info");
            mControl.SendArmorEnterResetID();
            mControl.AddListener(BRIRERELKeys.BRIRERELArmorResetStatus, OnArmorResetStatus, this);
        }

        private void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELArmorResetStatus, OnArmorResetStatus, this);
            if (!mIsDone)
            {
                mControl.SendArmorCancelResetID();
            }
        }

        private void OnArmorResetStatus(params object[] args)
        {
            if (!(bool)args[0])
            {
                return;
            }
            mIsDone = true;
            transform.Find("Text").GetComponent<Text>().text = Languages.GetTextByKey("armor_address_done");
            transform.Find("ButtonSkip").gameObject.SetActive(false);
            transform.Find("ButtonOk").gameObject.SetActive(true);
        }

        private void OnSkipButtonClick()
        {
            mControl.SendArmorResetIDSkip();
        }

        private void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_ArmorAddress);
        }

        private void OnOkButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, "AmorAddress", 2);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_ArmorAddress);
        }
    }
}
