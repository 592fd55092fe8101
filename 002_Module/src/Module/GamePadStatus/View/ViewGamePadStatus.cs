/*
 * Drives the gamepad status popup: it picks the panel, icon, arrow and localized text for the
 * status type it receives and plays its open and close animations. Awake subscribes to the
 * status-type and UI-open events and starts the open animation, and OnUIOpen then sets up the
 * children for the received status. On closing, OnCloseAnimFinish runs a one-frame coroutine that
 * sends the UI close event, and OnDestroy sends Event_CloseAnimFinish, which SystemGamePadStatus
 * waits for before showing a deferred status.
 */
using System.Collections;
using COMMON;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using UI;
using UnityEngine;
using Newtonsoft.Json.Serialization;
using UnityEngine.UI;

namespace Module.GamePadStatus.View
{
    public class ViewGamePadStatus : UIView
    {
        /// <summary>
        /// Overwritten by each status event; the default applies only until the first one arrives.
        /// </summary>
        private GamePadStatusType mCurrentStatusType = GamePadStatusType.GamePadConnected;

        // ReSharper disable once UnusedMember.Local
        private void Awake()
        {
            // The open animation starts as soon as the view wakes, before the status event has set
            // its contents.
            EventMachine.Register(GamePadEventID.Event_UIOpenStatusType, OnUIOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            transform.GetComponent<Animator>().Play("GamePadStatusOpen");
        }

        // ReSharper disable once UnusedMember.Local
        private void OnDestroy()
        {
            EventMachine.Unregister(GamePadEventID.Event_UIOpenStatusType, OnUIOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            // Sending this on destruction ties the system's next popup to this view being gone,
            // not merely to its animation ending.
            EventMachine.SendEvent(GamePadEventID.Event_CloseAnimFinish);
        }

        private void OnUIOpen(params object[] args)
        {
            // Children are looked up by path on each call; ConnectStatus, LowBattery and their
            // Image, Image1, Arrow and Text children must exist, or Find returns null and this
            // throws.
            mCurrentStatusType = (GamePadStatusType) args[0];
            var animator = transform.GetComponent<Animator>();
            var connectStatus = transform.Find("ConnectStatus").gameObject;
            var lowBatteryStatus = transform.Find("LowBattery").gameObject;
            var nameImage = transform.Find("ConnectStatus/Image").GetComponent<Image>();
            var lowBatteryImage = transform.Find("LowBattery/Image1").GetComponent<Image>();
            var arrow = transform.Find("ConnectStatus/Arrow").transform;
            var des = transform.Find("ConnectStatus/Text").GetComponent<TextLanguages>();
            var lowBatteryDes = transform.Find("LowBattery/Text").GetComponent<TextLanguages>();
            // Connection statuses show the ConnectStatus panel, with the arrow at 0° and animator
            // value Arrow 0 for connected, or flipped 180° about X with Arrow 1 for disconnected.
            // Battery statuses show the LowBattery panel instead, and any other value changes
            // nothing beyond mCurrentStatusType.
            switch (mCurrentStatusType)
            {
                case GamePadStatusType.GamePadConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/RC");
                    arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    animator.SetInteger("Arrow",0);
                     des.Key = "popup_status_info_gamepad_connect";
                    break;
                case GamePadStatusType.GamePadDisConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/RC");
                    arrow.localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                    animator.SetInteger("Arrow", 1);
                    des.Key = "popup_status_info_gamepad_disconnect";
                    break;
                case GamePadStatusType.GamePadKeybordConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/Keyboard");
                    animator.SetInteger("Arrow",0);
                    arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    des.Key = "popup_status_info_gamepad_keybord_connect";
                    break;
                case GamePadStatusType.GamePadKeybordDisConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/Keyboard");
                    animator.SetInteger("Arrow",1);
                    arrow.localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                    des.Key = "popup_status_info_gamepad_keybord_disconnect";
                    break;
                case GamePadStatusType.GamePadMouseConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/Mouse");
                    animator.SetInteger("Arrow",0);
                    arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    des.Key = "popup_status_info_gamepad_mouse_connect";
                    break;
                case GamePadStatusType.GamePadMouseDisConnected:
                    connectStatus.SetActive(true);
                    lowBatteryStatus.SetActive(false);
                    nameImage.sprite = Resources.Load<Sprite>("UIs/Mouse");
                    animator.SetInteger("Arrow",1);
                    arrow.localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                    des.Key = "popup_status_info_gamepad_mouse_disconnect";
                    break;
                case GamePadStatusType.GamePadLowBattery:
                    connectStatus.SetActive(false);
                    lowBatteryStatus.SetActive(true);
                    lowBatteryImage.sprite = Resources.Load<Sprite>("UIs/RC");
                    lowBatteryDes.Key = "popup_status_info_gamepad_lowbattery";
                    break;
                case GamePadStatusType.DevicesLowBattery:
                    connectStatus.SetActive(false);
                    lowBatteryStatus.SetActive(true);
                    lowBatteryImage.sprite = Resources.Load<Sprite>("UIs/Common/Status/ic_topbar_car_disconnect");
                    lowBatteryDes.Key = "popup_status_info_device_lowbattery";
                    break;
                case GamePadStatusType.DevicesLowestBattery:
                    connectStatus.SetActive(false);
                    lowBatteryStatus.SetActive(true);
                    lowBatteryImage.sprite =
                        Resources.Load<Sprite>("UIs/Common/Status/ic_topbar_car_disconnect");
                    lowBatteryDes.Key = "popup_status_info_device_lowestbattery";
                    break;
            }
        }

        /// <summary>
        /// Only starts the close animation; the close event itself is sent from OnCloseAnimFinish.
        /// </summary>
        private void Close()
        {
            transform.GetComponent<Animator>().Play("GamePadStatusClose");
        }

        // ReSharper disable once UnusedMember.Global
        public void OnCloseAnimFinish()
        {
            // The close event is sent from a coroutine, one frame later, rather than directly
            // here.
            StartCoroutine(ICloseAnim());
        }

        private IEnumerator ICloseAnim()
        {
            // Yielding a plain value makes Unity resume the coroutine on the next frame.
            yield return true;
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_GamePadStatus);
        }
        
        
        private void OnUIViewOpen(params object[] args)
        {
            // When the tutorial view opens, this popup moves to the end of its parent's children,
            // so in Unity UI it draws above its siblings.
            if ((ModuleType)args[0] == ModuleType.MT_Tutorial)
            {
                transform.SetAsLastSibling();
            }
        }
    }
}
