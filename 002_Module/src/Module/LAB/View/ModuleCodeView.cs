/*
 * On enable, shows the lab work panel, has the VirtualControlManager singleton load the code web
 * page into the panel's webpage rect, and sends EnterProgramList. While enabled, it routes the
 * page's GoProgramListMenu event into the base view's back-button handling. The event listener is
 * added in OnEnable and removed in OnDisable, so only an enabled view reacts.
 */
using UnityEngine;
using UnityEngine.UI;
using BRIREREL.Foundations;
using COMMON;
using Virtual;
using static BRIREREL.Foundations.BaseEventMachine;
using UnityEngineEx;

namespace Module.LAB.View
{
    public class ModuleCodeView : ModuleBaseView
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            EventMachine.Register(VirtualControlEvent.GoProgramListMenu, OnWebPageGoBackMainMenu);

            transform.Find("LabWorkPanel").gameObject.SetActive(true);
            Base.TOOL.U3DSingleton<Module.LAB.Virtual.VirtualControlManager>.Instance.LoadWebPageWithType(WebPageType.CodePage,0,0,0,0,  transform.Find("LabWorkPanel/CodePage/Left/webpage").GetComponent<RectTransform>());
            EventMachine.SendEvent(LABEventID.EnterProgramList);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Must match the Register call in OnEnable; a listener left registered would keep
            // calling back into a disabled view.
            EventMachine.Unregister(VirtualControlEvent.GoProgramListMenu, OnWebPageGoBackMainMenu);
        }

        /// <summary>
        /// Only writes a log entry.
        /// </summary>
        private void OnOpenBlock(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->打开block页面");
        }

        //网页回调
        private void OnWebPageGoBackMainMenu(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->网页上返回按钮被点击,返回的还是网页");
            OnWebPageBackButtonClick();
        }


    }

}
