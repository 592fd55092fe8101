/*
 * Root view of the lab screen: an entrance panel with three module buttons, plus buttons that open
 * course, guide and API pages in the browser. Awake caches the three module views, registers for
 * the go-home event and switches the UI camera's background to the lab color. OnDestroy restores
 * the saved color and unregisters. Opening a module shows its view and hides the entrance panel;
 * the go-home event shows the entrance panel again. Page buttons send an analytics event where
 * they have one, and switch to the EDU address when the product type is EDU.
 */
using System;
using Base.TOOL;
using BRIREREL;
using UI;
using UnityEngine;
using UnityEngine.Events;
using COMMON;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using Module.Account;
using Virtual;

namespace Module.LAB.View
{
    public class ViewLAB : UIView
    {
        private Transform Module1TranCourse;
        private Transform Module2TranCode;
        private Transform Module3TranIntroduction;
        
        /// <summary>
        /// Holds the camera background from before the lab opened. It stays black if no camera was
        /// found in Awake.
        /// </summary>
        Color camColOrigin = Color.black;
        /// <summary>
        /// Dark lab background. Awake applies it and OnDestroy replaces it with camColOrigin.
        /// </summary>
        Color camColLAB = new Color(0.03137255f, 0.06666667f, 0.101960786f, 1);

        void Awake()
        {
            Module1TranCourse = transform.Find("ModulesRoot/ModuleCourseView");
            Module2TranCode = transform.Find("ModulesRoot/ModuleCodeView");
            Module3TranIntroduction = transform.Find("ModulesRoot/ModuleIntroductionView");

            EventMachine.Register(VirtualControlEvent.GoHome, OnWebPageGoHome);
            
            // The camera is on the UIViewRoot object. Without one, the color is neither changed
            // nor restored.
            Camera cam = U3DSingleton<UIViewRoot>.Instance.gameObject.GetComponent<Camera>();
            if(cam != null)
            {
                camColOrigin = cam.backgroundColor;   
                cam.backgroundColor = camColLAB;
            }
        }

        private void Start()
        {
            // Counts one lab entry per view instance.
            StatisticManager.Count(StatisticType.EnterLab);
        }

        void OnDestroy()
        {
            EventMachine.Unregister(VirtualControlEvent.GoHome, OnWebPageGoHome);
            
            Camera cam = U3DSingleton<UIViewRoot>.Instance.gameObject.GetComponent<Camera>();
            if(cam != null)
                cam.backgroundColor = camColOrigin;
        }
        
        private void OnWebPageGoHome(params object[] args)
        {
            // Brings the entrance panel back over whatever module is open; the module itself is
            // not closed here.
            transform.Find("EntrancePanel").gameObject.SetActive(true);
        }

        public void OnOpenModulePanel(int moduleID)
        {
            Debuger.Log("log_ver1.0","lab----->Enter Module:"+moduleID);
            // Maps 0 to the course view, 1 to the code view and 2 to the introduction view. Any
            // other ID only logs an error, but the entrance panel is still hidden.
            switch (moduleID)
            {
                case 0:
                    EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_function_stay_duration","lab_road_to_mastery",true);
                    // IDs 0 and 1 start the stay-duration timer after sending the analytics event;
                    // ID 2 records nothing.
                    BRIRERELUserGrowthManger.defaultManager().AnalyticToolEventBegin("rm_app_function_stay_duration");
                    Module1TranCourse.gameObject.SetActive(true);
                    break;
                case 1:
                    EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_function_stay_duration","lab_myprograme",true);
                    BRIRERELUserGrowthManger.defaultManager().AnalyticToolEventBegin("rm_app_function_stay_duration");
                    Module2TranCode.gameObject.SetActive(true);
                    break;
                case 2:
                    Module3TranIntroduction.gameObject.SetActive(true);
                    break;
                default:
                    Debug.LogError("lab------->Wrong ModuleID");
                    break;
            }

            transform.Find("EntrancePanel").gameObject.SetActive(false);
        }
        
        public void OnBackButtonCLick()
        {
            // Closing goes through an event; this view does not destroy itself here.
            EventMachine.SendEvent(LABEventID.Event_UICloseLab);
        }

        public void OnVideoCourseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_page", "academy_videocourses");
            
            BRIRERELServerURL url = BRIRERELServerURL.RoboAcademyVideoCourses;
            // EDU products get their own page address; other products keep the default address.
            if (GetCurrentProductType() == BRIRERELProductType.RoboMaster_EDU)
            {
                url = BRIRERELServerURL.RoboAcademyVideoCourses_EDU;
            }

            string urlString = BRIRERELServerURLManager.defaultManager().GetURLString(url, false);
            OpenURL(urlString);
        }

        public void OnBlockGuideButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_page", "academy_programeguide");
            
            BRIRERELServerURL url = BRIRERELServerURL.RoboAcademyBlockGuide;
            if (GetCurrentProductType() == BRIRERELProductType.RoboMaster_EDU)
            {
                url = BRIRERELServerURL.RoboAcademyBlockGuide_EDU;
            }
            
            string urlString = BRIRERELServerURLManager.defaultManager().GetURLString(url, false);
            OpenURL(urlString);
        }

        public void OnPythonAPIDocButtonClick()
        {
            // This page has no analytics event and no EDU variant.
            string urlString = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.RoboAcademyPythonAPIDoc, false);
            OpenURL(urlString);
        }

        public void OnDeveloperGuideButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_Analytic, "rm_app_page", "academy_developerguide");
            
            BRIRERELServerURL url = BRIRERELServerURL.RoboAcademyDeveloperGuide;
            if (GetCurrentProductType() == BRIRERELProductType.RoboMaster_EDU)
            {
                url = BRIRERELServerURL.RoboAcademyDeveloperGuide_EDU;
            }
            
            // The current language enum is cast by its number to the server's language type, so
            // the two enums must share values. If no address exists for that language, the English
            // address is used.
            string urlString =
                BRIRERELServerURLManager.defaultManager().GetURLStringWithLanguage(url,
                    (BRIRERELServerLanguage)Languages.CurrentLanguageType, false);
            if (string.IsNullOrEmpty(urlString))
            {
                urlString = BRIRERELServerURLManager.defaultManager().GetURLStringWithLanguage(url,
                    (BRIRERELServerLanguage)BRIRERELLanguageType.en, false);
            }

            OpenURL(urlString);
        }

        private void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        private BRIRERELProductType GetCurrentProductType()
        {
            return ProductIdentifyManager.defaultManager().ProductType;
        }
    }
}
