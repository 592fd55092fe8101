/*
 * Drives a three-stage screen that assigns an ID to a newly attached device through the
 * controller's addressing calls. Awake subscribes to connection and online-module notifications
 * and shows stage 0. The start button saves the current online list, sends StartAddressing and
 * moves to stage 1 after 3 seconds. In stage 1, an online-module notification with more entries
 * than the previous one moves to stage 2, pre-selects ids[0] and disables the toggles of devices
 * that were online at start. Confirming sends AuthenticationID with the chosen toggle index, and
 * each exit path sends QuitAddressing and closes the view through EventMachine.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using BRIREREL.Foundations;
using Base.CONTROL;
using COMMON;
using DG.Tweening;

namespace Module.TOFAddress
{
    public class ViewTOFAddress : MonoBehaviour
    {
        /// <summary>
        /// Obtained once in Awake from ControllerFactory; the addressing helpers send nothing when
        /// it is null.
        /// </summary>
        IControl mControl;
        /// <summary>
        /// Latest online-module list from OnTOFOnlineModules; in stage 1 its Count is the baseline
        /// for spotting a newly attached device.
        /// </summary>
        List<int> OnlineIDs = new List<int>();
        /// <summary>
        /// Highest toggle index scanned in OnConfirmIDButtonClick, so Item1 to Item4 are checked.
        /// </summary>
        int MAXID = 4;
        /// <summary>
        /// Setting the step shows exactly one of the Stage1, Stage2 and Stage3 children for values
        /// 0, 1 and 2; any other value is stored but leaves the panels unchanged.
        /// </summary>
        int CurStep{
            get{
                return mCurStep;
            }
            set{ 
                mCurStep = value;
                switch(mCurStep){
                    case 0:
                        transform.Find("Stage1").gameObject.SetActive(true);
                        transform.Find("Stage2").gameObject.SetActive(false);
                        transform.Find("Stage3").gameObject.SetActive(false);
                        break;
                    case 1:
                        transform.Find("Stage1").gameObject.SetActive(false);
                        transform.Find("Stage2").gameObject.SetActive(true);
                        transform.Find("Stage3").gameObject.SetActive(false);
                        break;
                    case 2:
                        transform.Find("Stage1").gameObject.SetActive(false);
                        transform.Find("Stage2").gameObject.SetActive(false);
                        transform.Find("Stage3").gameObject.SetActive(true);
                        break;
                }
            }
        }

        int mCurStep = 0;
        bool isConnect = false;
        bool isArmConnect = false;//云台是否连接
        /// <summary>
        /// Holds the same list object OnlineIDs referred to when addressing started;
        /// OnTOFOnlineModules removes the pre-selected id from it and disables the toggles of the
        /// rest.
        /// </summary>
        List<int> startAddressIDs = new List<int>();//寻址开始时的在线设备列表

        void Awake(){
            // Chooses the simulated or real controller from GlobeValue.IsSimulator; OnDestroy
            // removes these listeners with the same keys and target.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.AddListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnTOFOnlineModules, this);   
            CurStep = 0;
            // The start button is hidden, then fades to full opacity over 0.3 s after a 3 s delay;
            // that delay runs as a coroutine on this component, so it stops if the object is
            // destroyed or deactivated first.
            transform.Find("Stage1/StartButton").GetComponent<CanvasGroup>().alpha = 0;
            CreateClock(3,()=>{
                DG.Tweening.DOTweenModuleUI.DOFade(transform.Find("Stage1/StartButton").GetComponent<CanvasGroup>(),1,0.3f);
            });
        }

        void OnDestroy(){
            mControl.RemoveListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnTOFOnlineModules, this);  
        }

        void OnRobotConnect(params object[] args)
        {
            bool success = (bool)args[0];
            // A lost connection aborts the flow: Quit sends QuitAddressing and closes the view
            // before the prompt appears.
            if (!success)
            {
                Quit();
                InfoShow.ShowPrompt(Languages.GetTextByKey("motor_address_disconnect_info"));
            }
        }

        void OnArmConnect(params object[] args){
            bool success = (bool)args[0];
            isArmConnect = success;
        }

        void OnTOFOnlineModules(params object[] args){
            List <int> ids = (List<int>)args[0];
            // Only growth of the list while waiting in step 1 counts as a new device; e.g. with
            // OnlineIDs [1,3], a notification [2,1,3] moves to step 2 and turns on Item2, and
            // because 2 is not in the start list [1,3], Item1 and Item3 are made non-interactable.
            if(CurStep == 1 && ids.Count > OnlineIDs.Count)
            {
                CurStep = 2;
                SetSelectItemsSelected(ids[0],true);//动态添加在线设备

                //检测ids是否包含startAddressIDs中的内容
                if(startAddressIDs.Contains(ids[0])){
                    startAddressIDs.Remove(ids[0]);
                }

                for(int j=0;j<startAddressIDs.Count;j++){
                    //寻址开始时在线设备不可进行选择
                    SetSelectItemsStatus(startAddressIDs[j],false);
                }
            }
            // Replaced on every notification in any step, so the next comparison uses the newest
            // count.
            OnlineIDs = ids;
        }

        public void OnBackButtonClick(){
            // Nothing is sent and the view stays open unless the user confirms the prompt.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_tof_address_quit_desc"),()=>{
                RemoveTOFSlience();
                Quit();
            });
        }

        public void OnStartAddressButtonClick(){
            COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("setting_system_servo_address_dispose"));
            // Snapshot of the devices online before addressing starts, used in step 2 to tell them
            // apart from the newly found one.
            startAddressIDs = OnlineIDs; // 开始寻址，此时保存在线设备列表
            // No callback is passed, so after the 3 s wait the overlay closes and step 1 begins
            // whatever the controller replies.
            SetTOFSilience();
            CreateClock(3,()=>{
                COMMON.Waitting.CloseWitting();
                CurStep = 1;
            });
        }

        public void OnConfirmIDButtonClick(){
            // An empty online list means no device was found, so only a hint is shown.
            if(OnlineIDs.Count <= 0){
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_tof_address_hint_desc1"));
            }else{
                // 100 marks no selection; the loop can only assign values from 1 to MAXID.
                byte id = 100;
                // Only interactable toggles count, and a later index overwrites an earlier one;
                // e.g. with Item2 and Item4 both on and interactable, id ends as 4.
                for(byte i=1;i<=MAXID;i++){
                    Transform item = transform.Find("Stage3/ItemsPanel/Item"+i);
                    if(item != null && item.GetComponent<Toggle>().interactable){
                        if(item.GetComponent<Toggle>().isOn){
                            id = i;
                        }
                    }
                }
                if(id != 100){
                    SetTOFID(id,(res)=>{
                        // On success the quit step is sent again 0.1 s later through the shared
                        // ClockMachine rather than this component's coroutine, and the view closes
                        // at once; on failure the view stays open with an error toast.
                        if(res){
                            Singleton<ClockMachine>.Instance.CreateClock(0.1f,()=>{
                                RemoveTOFSlience();
                            });
                            Quit();
                        }else{
                            Toast.MakeMessage(Languages.GetTextByKey("setting_system_servo_address_hint_desc3"),ToastSheme.Error);
                        }
                    });
                }else{
                    Toast.MakeMessage(Languages.GetTextByKey("setting_system_servo_address_hint_desc4"),ToastSheme.Warning);
                }
            }
        }

        //点击自检完毕按钮
        public void OnCompleteButtonClick(){
        }

        /// <summary>
        /// Shared exit for disconnect, back and successful confirmation: ends addressing mode on
        /// the device before asking for this module's view to close.
        /// </summary>
        void Quit(){
            RemoveTOFSlience();
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close,ModuleType.MT_TOFAddress);
        }

        /*-----------------------------------------        Control       ------------------------------------------------*/

        //消音
        void SetTOFSilience(Action<bool> callback = null)
        {
            // Each helper builds a fresh parameter value for one addressing step and sends it for
            // the servo device type; without a controller neither the request nor the callback
            // runs.
            if (mControl != null)
            {
                BRIREREL.BRIRERELAddressingParamValue value = new BRIREREL.BRIRERELAddressingParamValue();
                value.Step = BRIREREL.BRIRERELAddressingStep.StartAddressing;
                mControl.SendAddressing(BRIREREL.BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }
         //寻址
        void SetTOFID(byte id, Action<bool> callback = null)
        {
            if (mControl != null)
            {
                BRIREREL.BRIRERELAddressingParamValue value = new BRIREREL.BRIRERELAddressingParamValue();
                // The chosen toggle index becomes the ID, and the callback passes the controller's
                // success flag back to OnConfirmIDButtonClick.
                value.Step = BRIREREL.BRIRERELAddressingStep.AuthenticationID;
                value.ID = id;
                mControl.SendAddressing(BRIREREL.BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }
        //退出消音
        void RemoveTOFSlience(Action<bool> callback = null)
        {
            if (mControl != null)
            {
                BRIREREL.BRIRERELAddressingParamValue value = new BRIREREL.BRIRERELAddressingParamValue();
                value.Step = BRIREREL.BRIRERELAddressingStep.QuitAddressing;
                mControl.SendAddressing(BRIREREL.BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }

        void SendLightOn(int id, Action<bool> callback = null)
        {
            if (mControl != null)
            {
                BRIREREL.DJILEDColorParamValue value = new BRIREREL.DJILEDColorParamValue();
                value.deviceID = id;
                value.R = 0;
                value.G = 255;
                value.B = 0;
                value.flashMode = BRIREREL.DJILEDFlashMode.FlashMode_Always;
                value.loopCount = 0;
                value.time1 = 0;
                value.time2 = 0;
                
                mControl.SendDeviceLEDColor(BRIREREL.BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value);
                Singleton<ClockMachine>.Instance.CreateClock(3,()=>{
                    BRIREREL.DJILEDColorParamValue value1 = new BRIREREL.DJILEDColorParamValue();
                    value1.deviceID = id;
                    value1.R = 0;
                    value1.G = 255;
                    value1.B = 0;
                    value1.flashMode = BRIREREL.DJILEDFlashMode.ConstantBreathingOff;
                    value1.loopCount = 0;
                    value1.time1 = 0;
                    value1.time2 = 0;
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIREREL.BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value1);
                });

                if (callback != null) { callback(true); }
           
            }
        }
        //设置台面TOF设备状态反馈
        void SetSelectItemsStatus(int id, bool status)
        {
            if (transform.Find("Stage3/ItemsPanel/Item" + id) != null)
            {
                // Disabling also clears the selection so a locked toggle cannot stay on; enabling
                // leaves isOn as it was.
                if (!status)
                {
                    transform.Find("Stage3/ItemsPanel/Item" + id).GetComponent<Toggle>().isOn = false;
                }
                transform.Find("Stage3/ItemsPanel/Item" + id).GetComponent<Toggle>().interactable = status;
            }
        }
        void SetSelectItemsSelected(int id, bool status)
        {
            // Unlike SetSelectItemsStatus, this always makes the toggle interactable before
            // setting isOn; ids with no matching ItemN child are ignored.
            if(transform.Find("Stage3/ItemsPanel/Item" + id) != null){
                transform.Find("Stage3/ItemsPanel/Item" + id).GetComponent<Toggle>().interactable = true;
                transform.Find("Stage3/ItemsPanel/Item" + id).GetComponent<Toggle>().isOn = status;
            }
        }

        /*--------------------------------------        Utils       ---------------------------------------------*/

        void CreateClock(float duration, Action action){
            StartCoroutine(ICreateClock(duration, action));
        }
        /// <summary>
        /// Waits the given number of seconds of scaled game time, then runs the action if one was
        /// given.
        /// </summary>
        IEnumerator ICreateClock(float duration, Action action){
            yield return new WaitForSeconds(duration);
            if(action != null){
                action();
            }
        }
    }
}
