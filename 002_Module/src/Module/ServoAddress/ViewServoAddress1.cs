/*
 * A three-stage Unity screen for giving servos their addresses: Stage1 starts addressing, Stage2
 * lets the user pick an ID from toggles Item1 to Item4 and send it, and Stage3 lets each address
 * be tested by lighting that servo's LED. CurStep switches which stage child is visible.
 * Controller events feed the screen. A lost robot connection closes it, the online servo list
 * redraws the Stage3 items, and arm servo IDs disable matching Stage2 toggles. Every addressing
 * request goes through SendAddressing with a StartAddressing, AuthenticationID or QuitAddressing
 * step. After each successful ID, addressing is restarted for the next servo.
 */
using System;
using System.Collections.Generic;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;
using BRIREREL.CoreNative;
using Base.CONTROL;
using COMMON;

namespace Module.ServoAddress
{
    /// <summary>
    /// 机械臂地址自动分配二期
    /// </summary>
    public class ViewServoAddress1 : MonoBehaviour
    {
        /// <summary>
        /// 在线的id
        /// </summary>
        private List<int> OnlineIDs = new List<int>();
        private int MAXID = 4;
        private List<int> startAddressIDs = new List<int>();
        private IControl mControl;

        private int mCurStep;
        /// <summary>
        /// Setting 0, 1 or 2 shows only the matching child Stage1, Stage2 or Stage3 and hides the
        /// other two. Any other value is stored but leaves visibility unchanged. The children are
        /// looked up by name each time, so all three must exist under this transform.
        /// </summary>
        private int CurStep
        {
            get { return mCurStep; }
            set
            {
                mCurStep = value;
                switch (mCurStep)
                {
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

        void Awake()
        {
           // The simulated controller is used when GlobeValue.IsSimulator is true, otherwise the
           // real one.
           mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
           mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
           mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection,OnArmConnect,this);
           mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
           mControl.AddListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
           // Listeners are in place before Stage1 is shown.
           CurStep = 0;
        }

        void OnDestroy()
        {
            // These four removals mirror the four AddListener calls in Awake, so a listener added
            // there must be removed here with the same key, handler and owner.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection,OnArmConnect,this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
        }

        void OnRobotConnect(params object[] args)
        {
            //机器人失联
            if (!(bool)args[0])
            {
                Quit();
                InfoShow.ShowPrompt(Languages.GetTextByKey("motor_address_disconnect_info"));
            }
        }

        private bool isConnect;
        private bool isArmConnect;
        void OnArmConnect(params object[] args)
        {
            var connect = (bool) args[0];
            // OnArmServoID ignores servo ID messages while this is false.
            isArmConnect = connect;
        }

        void OnServoOnlineModules(params object[] args)
        {
            // args[0] is cast to List<int> of online servo IDs. The list replaces OnlineIDs, which
            // OnConfirmIDButtonClick checks for emptiness, and the Stage3 test items are redrawn
            // from it.
            var onlines = (List<int>) args[0];
            OnlineIDs = onlines;
            ReSetALlTestItems();
        }

        void OnArmServoID(params object[] args)
        {
            if(!isArmConnect) return;
            var ids = (BRIRERELArmServoIDParamValue)args[0];
            // The main and vice servo IDs are already taken, so their Stage2 toggles are disabled.
            // An ID with no matching item, such as 0 or 5, is skipped.
            if (transform.Find("Stage2/ItemsPanel/Item"+ids.MainServoID) !=null)
            {
                transform.Find("Stage2/ItemsPanel/Item"+ids.MainServoID).GetComponent<Toggle>().interactable = false;
            }
            if (transform.Find("Stage2/ItemsPanel/Item"+ids.ViceServoID) !=null)
            {
                transform.Find("Stage2/ItemsPanel/Item"+ids.ViceServoID).GetComponent<Toggle>().interactable = false;
            }
            
        }

        public void OnBackButtonClick()
        {
            // The prompt's confirm action ends addressing without waiting for a reply and then
            // closes the view.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_servor_address_quit_desc"), () =>
            {
                EndAddress(null);
                Quit();
            });
        }

        public void OnStartAddressButtonClick()
        {
            // Stage2 is shown at once. The callback is null, so the reply to the start request is
            // not awaited.
            StartAddress(null);
            CurStep = 1;
        }
       

        public void OnConfirmIDButtonClick()
        {
            // At least one online servo is needed before an ID can be assigned.
            if (OnlineIDs.Count <= 0)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_servo_address_hint_desc1"));
                return;
            }

            // 100 is a sentinel meaning no usable toggle is selected, since real IDs are 1 to 4.
            byte curId = 100;
            // The last match wins. For example, if Item2 and Item4 are both on and interactable,
            // curId ends as 4.
            for (byte i = 1; i <=4; i++)
            {
                var item = transform.Find("Stage2/ItemsPanel/Item" + i);
                if (item != null)
                {
                    var tog = item.GetComponent<Toggle>();
                    // A toggle that has been disabled is skipped even if it is still on.
                    if (tog.interactable && tog.isOn)
                    {
                        curId = i;
                    }
                }
            }
            
            if (curId != 100)
            {
                // On success the chosen toggle is disabled and cleared so the same ID cannot be
                // sent again, and addressing restarts after 0.3 seconds for the next servo. On
                // failure only an error toast appears, and the toggles are unchanged.
                SetServoID(curId,(bool res) =>
                {
                    if (res)
                    {
                        if (transform.Find("Stage2/ItemsPanel/Item" + curId) != null)
                        {
                            transform.Find("Stage2/ItemsPanel/Item" + curId).GetComponent<Toggle>().interactable = false;
                            transform.Find("Stage2/ItemsPanel/Item" + curId).GetComponent<Toggle>().isOn = false;
                        }
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_servo_address_hint_desc2"));
                        //有点延迟的感觉
                        Singleton<ClockMachine>.Instance.CreateClock(0.3F,() =>
                        {
                            StartAddress(null);
                        });
                    }
                    else
                    {
                        Toast.MakeMessage(Languages.GetTextByKey("setting_system_servo_address_hint_desc3"),ToastSheme.Error);
                    }
                });
            }
            else
            {
                Toast.MakeMessage(Languages.GetTextByKey("setting_system_servo_address_hint_desc4"),ToastSheme.Warning);
            }
        }

        public void OnOkButtonClick()
        {
            // Stage3 is shown and addressing is ended without waiting for the reply.
            CurStep = 2;
            EndAddress(null);
            
        }

        /// <summary>
        /// The four public test handlers map the Stage3 buttons to fixed IDs 1 to 4.
        /// </summary>
        public void OnTestItem1()
        {
            TestItem(1);
        }
        public void OnTestItem2()
        {
            TestItem(2);
        }
        public void OnTestItem3()
        {
            TestItem(3);
        }
        public void OnTestItem4()
        {
            TestItem(4);
        }

        void TestItem(int id)
        {
            // SendLightOn reports true right after sending, so the item shows as tested without
            // any confirmation from the device. If mControl is null, nothing is sent and the
            // status stays the same.
            SendLightOn(id, (bool res) =>
            {
                if (res)
                {
                    SetTestItemStatus(id, 1);
                }
            });  
        }

        public void OnReAddressButtonClick()
        {
            // Addressing is ended, then the MT_ServoAddress view is closed and reopened to reset
            // the screen.
            EndAddress(null);
            CurStep = 0;
            //关闭界面重新复位
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close,ModuleType.MT_ServoAddress);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open,ModuleType.MT_ServoAddress);
        }

        public void OnCompleteButtonClick()
        {
            // The view closes only if the quit request reports success. On failure it stays open.
            EndAddress((bool res) =>
            {
                if (res)
                {
                    Quit();
                }
            });
        }

        void Quit()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close,ModuleType.MT_ServoAddress);
        }
        

        void StartAddress(Action<bool> callback)
        {
            // Each of these request helpers does nothing when mControl is null, and the callback
            // is then never invoked.
            if (mControl != null)
            {
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                // Only the step is set here. The ID keeps its default.
                value.Step = BRIRERELAddressingStep.StartAddressing;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,value,callback);
            }
        }

        void SetServoID(byte id,Action<bool> callback)
        {
            if (mControl != null)
            {
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                value.Step = BRIRERELAddressingStep.AuthenticationID;
                // The ID is the chosen address from 1 to 4.
                value.ID = id;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,value,callback);
            }
        }

        void EndAddress(Action<bool> callback)
        {
            if (mControl != null)
            {
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                value.Step = BRIRERELAddressingStep.QuitAddressing;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,value,callback);
            }
        }

        void SendLightOn(int id, Action<bool> callback)
        {
            if (mControl != null)
            {
                // Sets the servo LED to solid green with flashMode always and zero loop count and
                // times.
                DJILEDColorParamValue ledColorParam = new DJILEDColorParamValue();
                ledColorParam.deviceID = id;
                ledColorParam.R = 0;
                ledColorParam.G = 255;
                ledColorParam.B = 0;
                ledColorParam.flashMode = DJILEDFlashMode.FlashMode_Always;
                ledColorParam.loopCount = 0;
                ledColorParam.time1 = 0;
                ledColorParam.time2 = 0;
                mControl.SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,
                    ledColorParam);
                // After 3 seconds the same green command is sent again, through a controller taken
                // freshly from ControllerFactory instead of mControl.
                Singleton<ClockMachine>.Instance.CreateClock(3F, () =>
                {
                    DJILEDColorParamValue ledColorParam1 = new DJILEDColorParamValue();
                    ledColorParam1.deviceID = id;
                    ledColorParam1.R = 0;
                    ledColorParam1.G = 255;
                    ledColorParam1.B = 0;
                    ledColorParam1.flashMode = DJILEDFlashMode.FlashMode_Always;
                    ledColorParam1.loopCount = 0;
                    ledColorParam1.time1 = 0;
                    ledColorParam1.time2 = 0;
                    ControllerFactory
                        .GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,
                            ledColorParam1);
                    
                });
                // The callback runs immediately with true, before the delayed resend happens.
                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        /// <summary>
        /// 重置所有可选中项状态
        /// </summary>
        void ResetAllSelectItems()
        {
            // For IDs 1 to 4, toggles of online IDs are disabled and the others enabled, and every
            // toggle is turned off. For example, with OnlineIDs {1, 3}, only Item2 and Item4
            // remain selectable.
            for (int i = 1; i <= 4; i++)
            {
                if (OnlineIDs.Contains(i))
                {
                    if (transform.Find("Stage2/ItemsPanel/Item" + i) != null)
                    {
                        transform.Find("Stage2/ItemsPanel/Item" + i).GetComponent<Toggle>().interactable = false;
                    }
                }
                else
                {
                    if (transform.Find("Stage2/ItemsPanel/Item" + i) != null)
                    {
                        transform.Find("Stage2/ItemsPanel/Item" + i).GetComponent<Toggle>().interactable = true;
                    }
                }
                if (transform.Find("Stage2/ItemsPanel/Item" + i) != null)
                {
                    transform.Find("Stage2/ItemsPanel/Item" + i).GetComponent<Toggle>().isOn = false;
                }
            }
        }

        void SetSelectItemsStatus(int id,bool status)
        {
            // Does nothing when there is no item for the given id.
            if (transform.Find("Stage2/ItemsPanel/Item" + id) != null)
            {
                transform.Find("Stage2/ItemsPanel/Item" + id).GetComponent<Toggle>().interactable = status;
            }
        }
        
        //测试页面状态
        void ReSetALlTestItems()
        {
            // Online IDs get status 2 and the others get status 3. This also returns any item
            // marked as tested (status 1) to status 2.
            for (int i = 1; i <= 4; i++)
            {
                if (OnlineIDs.Contains(i))
                {
                    SetTestItemStatus(i,2);
                }
                else
                {
                    SetTestItemStatus(i,3);
                }
            }
        }
        
        /// <summary>
        /// 设置具体的测试项状态
        /// </summary>
        /// <param name="id">auto id</param>
        /// <param name="status">1，测试过，点亮 2，未测试，常亮 3，不在线，不亮，灰色</param>
        void SetTestItemStatus(int id,int status)
        {
            // A missing item is skipped. An item that exists must have the Bgs/LightBg,
            // Bgs/DarkBg, Lights/LightOn, Lights/LightOff and Lights/LightNormal children and a
            // Button.
            var item = transform.Find("Stage3/ItemsPanel/Item" + id);
            if (item != null)
            {
                // Status 1 shows the light background with LightOn, status 2 shows the dark
                // background with LightOff, and status 3 shows the dark background with
                // LightNormal and disables the button. Any other status changes nothing.
                switch (status)
                {
                    case 1:
                        item.Find("Bgs/LightBg").gameObject.SetActive(true);
                        item.Find("Bgs/DarkBg").gameObject.SetActive(false);
                        item.Find("Lights/LightOn").gameObject.SetActive(true);
                        item.Find("Lights/LightOff").gameObject.SetActive(false);
                        item.Find("Lights/LightNormal").gameObject.SetActive(false);
                        item.GetComponent<Button>().interactable = true;
                        break;
                    case 2:
                        item .Find("Bgs/LightBg").gameObject.SetActive(false);
                            item.Find("Bgs/DarkBg").gameObject.SetActive(true);
                        item.Find("Lights/LightOn").gameObject.SetActive(false);
                        item.Find("Lights/LightOff").gameObject.SetActive(true);
                        item.Find("Lights/LightNormal").gameObject.SetActive(false);
                        item.GetComponent<Button>().interactable = true;
                        break;
                    case 3:
                        item.Find("Bgs/LightBg").gameObject.SetActive(false);
                        item.Find("Bgs/DarkBg").gameObject.SetActive(true);
                        item.Find("Lights/LightOn").gameObject.SetActive(false);
                        item.Find("Lights/LightOff").gameObject.SetActive(false);
                        item.Find("Lights/LightNormal").gameObject.SetActive(true);
                        item.GetComponent<Button>().interactable = false;
                        break;
                }
            }
        }
    }
}
