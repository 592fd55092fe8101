/*
 * Mirrors the code view for the course page: on enable it shows the lab work panel and loads the
 * course web page into the same webpage rect. While enabled, it listens for GoGuideMenu and treats
 * it as the base view's back button. The listener is dropped again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using BRIREREL.Foundations;
using Module.LAB.Virtual;
using Base.TOOL;
using static BRIREREL.Foundations.BaseEventMachine;
using Virtual;

namespace Module.LAB.View
{
    public class ModuleCourseView : ModuleBaseView
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            COMMON.EventMachine.Register(VirtualControlEvent.GoGuideMenu, OnWebPageGoGuideMenu);
            transform.Find("LabWorkPanel").gameObject.SetActive(true);
            // Uses the same LabWorkPanel/CodePage/Left/webpage rect as the code view, so both
            // pages appear in one slot.
            U3DSingleton<VirtualControlManager>.Instance.LoadWebPageWithType(COMMON.WebPageType.CoursePage, 0, 0, 0, 0, transform.Find("LabWorkPanel/CodePage/Left/webpage").GetComponent<RectTransform>());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            COMMON.EventMachine.Unregister(VirtualControlEvent.GoGuideMenu, OnWebPageGoGuideMenu);
        }

        //网页回调
        private void OnWebPageGoGuideMenu(params object[] args)
        {
            Debuger.Log("log_ver1.0", "lab----->网页上返回按钮被点击,返回的还是网页");
            OnWebPageBackButtonClick();
        }
    }
}
