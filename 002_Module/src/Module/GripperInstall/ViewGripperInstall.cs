/*
 * Shows the gripper install panel, whose OK button stays hidden and disabled until the controller
 * reports a claw connection, and then fades in. The back and OK buttons both close the view
 * through the event system. The listeners added in Awake are removed in OnDestroy with the same
 * key, handler and owner.
 */
using COMMON;
using DG.Tweening;
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;

namespace Module.GripperInstall
{
    public class ViewGripperInstall : MonoBehaviour
    {
        private IControl mControl;
        private bool isConnect = false;
        private bool isGripperConnect = false;
        void Awake()
        {
            // The simulator flag picks the simulated or the real controller, the same choice the
            // guidance flow makes.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnGripperConneect, this);

            // Alpha 0 hides the button and interactable false blocks clicks, so the OK button
            // cannot be used until OnGripperConneect turns both back on.
            transform.Find("InstallPanel/Panel1/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel1/OkButton").GetComponent<Button>().interactable = false;
        }

        void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnGripperConneect, this);
        }

        private void OnRobotConnect(params object[] args)
        {
            bool Connect = (bool)args[0];
        }

        private void OnGripperConneect(params object[] args)
        {
            // args[0] must be a boxed bool; any other payload makes this cast throw.
            bool Connect = (bool)args[0];

            //机器人重新插拔进入该函数
            if (!isGripperConnect)
            {
                
                //正常
                if (Connect)
                {                    
                    // Fades the alpha from its current value to 1 over 0.3 seconds. interactable
                    // is set at once, so the button can already be clicked while it is still
                    // fading in.
                    transform.Find("InstallPanel/Panel1/OkButton").GetComponent<CanvasGroup>().DOFade(1,0.3f);
                    transform.Find("InstallPanel/Panel1/OkButton").GetComponent<Button>().interactable = true;
                }
            }
        }

        public void OnBackButtonClick()
        {
            Quit();
        }

        public void OnOkButtonClick()
        {
            Quit();
        }

        void Quit()
        {
            // Both buttons end here; the close request names this view by its module type.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_GripperInstall);
        }
    }
}
