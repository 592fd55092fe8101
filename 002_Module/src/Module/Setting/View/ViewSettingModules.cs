/*
 * Drives a Unity settings panel that lists the extension modules on the robot: sensor adapters,
 * servos, TOF units, a gripper and a robotic arm. Awake registers callbacks on the controller.
 * Online-module lists show or hide numbered nodes and resize each section. Subscription data is
 * cached in lists that the Update*Info methods read to fill the detail panels. Tapping a node's
 * toggle calls an On*Show method, which switches that module type's data subscription on or off,
 * opens and fills the detail panel, and changes the module's LED through a Send*LightOn helper.
 * The Current* fields tie later data pushes to the module opened last, and OnDestroy resets LEDs
 * before removing each listener added in Awake.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Setting.View
{
    /// <summary>
    /// The GameObject's hierarchy must contain the Viewport/Content and Viewport/ModulesInfo paths
    /// used below. transform.Find returns null for a missing path, and most lookups here
    /// dereference the result without a check.
    /// </summary>
    public class ViewSettingModules : MonoBehaviour
    {
        /// <summary>
        /// Obtained once in Awake from ControllerFactory, using the simulator or the real
        /// connection depending on GlobeValue.IsSimulator. Used to register and remove listeners,
        /// send LED colours and send arm commands.
        /// </summary>
        private IControl mControl;

        //机械臂控制模式
        private BRIRERELArmControlMode ArmMode;

        //模块对应的原始数据
        List<int> OnlineSensorAdapterIDs = new List<int>();
        /// <summary>
        /// Latest subscription payload, replaced whole on each push. UpdateSensorAdapterInfo
        /// searches it by SensorAdapterID.
        /// </summary>
        List<BRIRERELSensorAdapterData> SensorAdapterDataList = new List<BRIRERELSensorAdapterData>();

        /// <summary>
        /// Each Online*IDs list holds the last id list pushed by the controller. StopAllLightOn
        /// reads these lists so that only modules known to be online get an LED reset.
        /// </summary>
        List<int> OnlineServoIDs = new List<int>();
        /// <summary>
        /// Latest servo data. UpdateServoInfo looks up the entry whose ServoID matches the selected
        /// node.
        /// </summary>
        List<ServoSubscribeData> ServoDataList = new List<ServoSubscribeData>();

        /// <summary>
        /// Online TOF ids, replaced whenever the online-modules callback fires.
        /// </summary>
        List<int> OnlineTOFIDs = new List<int>();
        /// <summary>
        /// Latest TOF readings. UpdateTOFInfo takes the Distance of the first entry whose TOFID
        /// matches.
        /// </summary>
        List<DJITOFSubscribeData> TOFDataList = new List<DJITOFSubscribeData>();

        /// <summary>
        /// Stays at (0,0) until the first arm position push, so the arm panel shows X[0] Y[0]
        /// before any data arrives.
        /// </summary>
        Vector2 ArmPosition = Vector2.zero;
        /// <summary>
        /// Replaced only by OnArmServoID, and only when both ids are valid. Until then
        /// UpdateArmInfo reads whatever ids the parameterless constructor gives.
        /// </summary>
        BRIRERELArmServoIDParamValue armServoIDParamValue = new BRIRERELArmServoIDParamValue();

        //当前选中的模块ID
        private int CurrentActiveSensorAdapter = -1;
        /// <summary>
        /// -1 means no TOF node has been selected yet. It never matches an online id, so the first
        /// online list closes the TOF info panel.
        /// </summary>
        private int CurrentActiveTOF = -1;
        /// <summary>
        /// Set only when a servo toggle turns on. Turning a toggle off leaves the last id in place.
        /// </summary>
        private int CurrentActiveServo = -1;

 

        /// <summary>
        /// Listeners are registered with this component as owner. Each one must be matched by a
        /// RemoveListener call in OnDestroy using the same key and handler.
        /// </summary>
        private void Awake()
        {
            // The same factory call is repeated inside the LED helpers, so both obtain the control
            // for the same connection mode.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELMainControllerArmServoID,OnArmServoID,this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRobomasterArmConnection, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnRobomasterClawConnection, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnRobomasterServoOnlineModules, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnRobomasterTOFOnlineModules, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, OnRobomasterSensorAdapterOnlineModules, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmControlMode, OnArmMode, this);

            // The five listeners from here on carry detail data. Each cached value is applied to
            // the module currently shown in its panel.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, OnRobomasterArmPositionSubscribe, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, OnRobomasterClawInfoSubscribe, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe, OnRobomasterServoInfoSubscribe, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe, OnRobomasterTOFInfoSubscribe, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe, OnRobomasterSensorAdapterInfoSubscribe, this);
        }

        /// <summary>
        /// LEDs are reset first, while mControl and the online id lists are still valid. Removing
        /// listeners afterwards stops late pushes from touching a destroyed hierarchy.
        /// </summary>
        private void OnDestroy()
        {
            // Sends a FlashMode_Always colour to each id in the three online lists. It does not
            // cancel delayed clocks already queued by the light helpers.
            StopAllLightOn();

            // Removes the same twelve listener pairs added in Awake, in a different order. Order
            // does not matter as long as every key/handler pair is removed.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe, OnRobomasterSensorAdapterInfoSubscribe, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe, OnRobomasterServoInfoSubscribe, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe, OnRobomasterTOFInfoSubscribe, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, OnRobomasterClawInfoSubscribe, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, OnRobomasterArmPositionSubscribe, this);


            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, OnRobomasterSensorAdapterOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnRobomasterServoOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnRobomasterTOFOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnRobomasterClawConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRobomasterArmConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmControlMode, OnArmMode, this);
        }

        /// <summary>
        /// Sets a section's height from its number of visible nodes. One extra slot is counted for
        /// the add node while the section is not full. Example: 2 online sensor adapters with max 6
        /// gives count 3, which lands in the 654 band. 3 servos with max 3 stays at 3, which also
        /// gives 654.
        /// </summary>
        void UpdateContentHeight(RectTransform rect,int count,int maxCount)
        {
            // While the section still has room, the add node is visible (see UpdateAddNode), so it
            // takes a slot in the height calculation.
            if (count < maxCount)
            {
                count += 1;
            }

            Vector2 size = rect.sizeDelta;

            // Three height bands: up to 2 slots gives 400, 3 to 4 slots gives 654, and anything
            // larger gives 910. Only the height changes; the width keeps its current value.
            if (count <= 2)
            {
                size = new Vector2(size.x,400);
            }
            else if (count <= 4)
            {
                size = new Vector2(size.x,654);
            }
            else
            {
                size = new Vector2(size.x,910);
            }

            rect.sizeDelta = size;
        }

        /// <summary>
        /// Shows the section's "Content/AddNode" child only while count is below maxCount. A full
        /// section therefore offers no add button.
        /// </summary>
        void UpdateAddNode(RectTransform rect, int count, int maxCount)
        {
            if (count >= maxCount)
            {
                rect.Find("Content/AddNode").gameObject.SetActive(false);
            }
            else
            {
                rect.Find("Content/AddNode").gameObject.SetActive(true);
            }
        }

        //扩展集线器传感器模块在线信息
        void OnRobomasterSensorAdapterOnlineModules(params object[] args)
        {
            // args[0] must be a List<int>; any other payload throws InvalidCastException here. The
            // list reference itself is stored, not a copy.
            List<int> ids = (List<int>)args[0];
            OnlineSensorAdapterIDs = ids;

            // Node children are named Node1 to Node6, so node i stands for sensor adapter id i.
            // Ids outside 1 to 6 match no node and are never shown.
            Transform parent = transform.Find("Viewport/Content/SensorNode/Content");
            int activeCount = 0;//激活的节点数量
            for (int i = 1; i <= 6; i++)
            {
                Transform node = parent.Find("Node" + i);
                bool isShow = false;
                // The loop ends as soon as an id equals i. isShow stays true only on a match, and
                // an empty list leaves every node hidden.
                foreach (int id in ids)
                {
                    isShow = (id == i);
                    if (isShow) break;
                }

                if (isShow)
                {
                    node.gameObject.SetActive(true);
                    // The localised template contains the placeholder XXX, which is replaced by
                    // the node number. For node 3 the label reads the template with 3 in place of
                    // XXX.
                    node.Find("Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_modules_sensor_num").Replace("XXX", i.ToString());
                    Debuger.Log("log_ver1.0", "Modules-Sensor : " + i);
                    activeCount++;
                }
                else
                {
                    // A node that has gone offline is hidden, and its toggle is cleared so it does
                    // not stay selected.
                    node.gameObject.SetActive(false);
                    if (node.GetComponent<Toggle>().isOn)
                    {
                        node.GetComponent<Toggle>().isOn = false;
                    }
                }
            }

            // Closes the detail panel when the selected adapter is no longer online. This includes
            // the initial -1, so the panel starts closed after the first push.
            if (!ids.Contains(CurrentActiveSensorAdapter))
            {
                transform.Find("Viewport/ModulesInfo/SensorAdapterInfo").GetComponent<Toggle>().isOn = false;
            }

            // Height uses the count of nodes actually shown. The add-node check below uses
            // ids.Count, the raw number of ids received.
            UpdateContentHeight(transform.Find("Viewport/Content/SensorNode").GetComponent<RectTransform>(), activeCount, 6);
            UpdateAddNode(transform.Find("Viewport/Content/SensorNode").GetComponent<RectTransform>(), ids.Count, 6);
        }

        //扩展集线器传感器模块具体信息
        void OnRobomasterSensorAdapterInfoSubscribe(params object[] args)
        {
            // Caches the new list and refreshes the detail panel for the selected adapter. Before
            // any selection the id is -1, and UpdateSensorAdapterInfo's default branch then uses
            // the sixth version key.
            List<BRIRERELSensorAdapterData> res = (List<BRIRERELSensorAdapterData>)args[0];
            SensorAdapterDataList = res;
            UpdateSensorAdapterInfo(CurrentActiveSensorAdapter);
        }




        //舵机模块在线信息
        void OnRobomasterServoOnlineModules(params object[] args)
        {
            // The servo section has the same structure as the sensor section, with nodes Node1 to
            // Node4 under ServoNode.
            List<int> ids = (List<int>)args[0];
            OnlineServoIDs = ids;

            Transform parent = transform.Find("Viewport/Content/ServoNode/Content");
            int activeCount = 0;
            // Nodes 1 to 4 are scanned here, while the limit passed to the two sizing calls below
            // is 3.
            for (int i = 1; i <= 4; i++)
            {
                Transform node = parent.Find("Node" + i);
                bool isShow = false;
                foreach (int id in ids)
                {
                    isShow = (id == i);
                    if (isShow) break;
                }
                if (isShow)
                {
                    node.gameObject.SetActive(true);
                    // Fills the servo label by replacing XXX in the localised template with the
                    // node number.
                    node.Find("Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_modules_servo_num").Replace("XXX", i.ToString());
                    Debuger.Log("log_ver1.0", "Modules-Servo : " + i);
                    activeCount++;
                }
                else
                {
                    node.gameObject.SetActive(false);
                    if (node.GetComponent<Toggle>().isOn)
                    {
                        node.GetComponent<Toggle>().isOn = false;
                    }
                }
            }

            // Closes the servo detail panel when the selected servo is not in the new list, or
            // when none has been selected (-1).
            if (!ids.Contains(CurrentActiveServo))
            {
                transform.Find("Viewport/ModulesInfo/ServoInfo").GetComponent<Toggle>().isOn = false;
            }

            // With max 3, a count of 3 or more hides the add node and sizes the section without an
            // extra slot.
            UpdateContentHeight(transform.Find("Viewport/Content/ServoNode").GetComponent<RectTransform>(), activeCount, 3);
            UpdateAddNode(transform.Find("Viewport/Content/ServoNode").GetComponent<RectTransform>(), ids.Count, 3);
        }

        //舵机模块具体信息
        void OnRobomasterServoInfoSubscribe(params object[] args)
        {
            // The cached list is read by UpdateServoInfo on this push and again whenever the user
            // opens another servo.
            List<ServoSubscribeData> res = (List<ServoSubscribeData>)args[0];
            ServoDataList = res;
            UpdateServoInfo(CurrentActiveServo);
        }



        //TOF模块在线信息
        void OnRobomasterTOFOnlineModules(params object[] args)
        {
            // The TOF section scans Node1 to Node4 and uses a limit of 4, so all four slots can be
            // filled before the add node disappears.
            List<int> ids = (List<int>)args[0];
            OnlineTOFIDs = ids;

            Transform parent = transform.Find("Viewport/Content/TOFNode/Content");
            int activeCount = 0;
            for (int i = 1; i <= 4; i++)
            {
                Transform node = parent.Find("Node" + i);
                bool isShow = false;
                foreach (int id in ids)
                {
                    isShow = (id == i);
                    if (isShow) break;
                }
                if (isShow)
                {
                    node.gameObject.SetActive(true);
                    // The localised TOF template has XXX replaced by the node number.
                    node.Find("Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_modules_TOF_num").Replace("XXX", i.ToString());
                    Debuger.Log("log_ver1.0", "Modules-TOF : " + i);
                    activeCount++;
                }
                else
                {
                    node.gameObject.SetActive(false);
                    if (node.GetComponent<Toggle>().isOn)
                    {
                        node.GetComponent<Toggle>().isOn = false;
                    }
                }
            }

            // Clears the TOF detail panel toggle when the selected TOF id is absent from the new
            // online list.
            if (!ids.Contains(CurrentActiveTOF))
            {
                transform.Find("Viewport/ModulesInfo/TOFInfo").GetComponent<Toggle>().isOn = false;
            }

            // Example: 4 online TOFs gives count 4, which stays at 4 with max 4, so the height is
            // 654 and the add node is hidden.
            UpdateContentHeight(transform.Find("Viewport/Content/TOFNode").GetComponent<RectTransform>(), activeCount, 4);
            UpdateAddNode(transform.Find("Viewport/Content/TOFNode").GetComponent<RectTransform>(), ids.Count, 4);
        }

        //TOF模块具体信息
        void OnRobomasterTOFInfoSubscribe(params object[] args)
        {
            // Stores the readings and redraws the TOF panel for the selected id. An id with no
            // matching entry shows the -10 fallback.
            List<DJITOFSubscribeData> res = (List<DJITOFSubscribeData>)args[0];
            TOFDataList = res;
            UpdateTOFInfo(CurrentActiveTOF);
        }




        //夹爪连接状态
        void OnRobomasterClawConnection(params object[] args)
        {
            // args[0] is unboxed as bool; a payload of any other type throws.
            bool isOnline = (bool)args[0];

            // The gripper section has a single node, Node1, with capacity 1.
            Transform parent = transform.Find("Viewport/Content/GripperNode");
            if (isOnline)
            {
                parent.Find("Content/Node1").gameObject.SetActive(true);
                parent.Find("Content/Node1/Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_modules_gripper");
                Debuger.Log("log_ver1.0", "Modules-Cripper");
            }
            else
            {
                // When offline, the node is hidden, its toggle cleared and the gripper detail
                // panel closed, so no stale panel stays open.
                parent.Find("Content/Node1").gameObject.SetActive(false);
                if (parent.Find("Content/Node1").GetComponent<Toggle>().isOn)
                {
                    parent.Find("Content/Node1").GetComponent<Toggle>().isOn = false;
                }

                transform.Find("Viewport/ModulesInfo/GripperInfo").GetComponent<Toggle>().isOn = false;
            }

            // Passing 1 or 0 against a max of 1 hides the add node exactly while a gripper is
            // connected.
            UpdateAddNode(transform.Find("Viewport/Content/GripperNode").GetComponent<RectTransform>(), isOnline ? 1 : 0, 1);
        }

        //夹爪具体信息
        void OnRobomasterClawInfoSubscribe(params object[] args)
        {
            // The payload must be a boxed long. The value is only logged; the panel refresh below
            // does not use it.
            long mode = (long)args[0];
            Debuger.Log("log_ver1.0", "OnRobomasterClawInfoSubscribe:" + mode);
            UpdateGripperInfo();
        }
        

        //机械臂连接状态
        void OnRobomasterArmConnection(params object[] args)
        {
            // Arm connection works like the gripper's, with extra handling of the servo nodes'
            // Left and Right arrows.
            bool isOnline = (bool)args[0];

            Transform parent = transform.Find("Viewport/Content/RoboticArmNode");
            if (isOnline)
            {
                parent.Find("Content/Node1").gameObject.SetActive(true);
                parent.Find("Content/Node1/Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_modules_robotic_arm");
                Debuger.Log("log_ver1.0", "Modules-Robotic Arm");
            }
            else
            {
                parent.Find("Content/Node1").gameObject.SetActive(false);
                if (parent.Find("Content/Node1").GetComponent<Toggle>().isOn)
                {
                    parent.Find("Content/Node1").GetComponent<Toggle>().isOn = false;
                }

                transform.Find("Viewport/ModulesInfo/ArmInfo").GetComponent<Toggle>().isOn = false;
            }

            // The add node for the arm is hidden while the arm is connected and shown when it is
            // not.
            UpdateAddNode(transform.Find("Viewport/Content/RoboticArmNode").GetComponent<RectTransform>(), isOnline ? 1 : 0, 1);

            //连接状态断开时关闭左右箭头
            if (!isOnline)
            {
                // The arrows on servo nodes mark the arm's main and vice servos. With the arm
                // gone, all four nodes lose both arrows.
                Transform parent2 = transform.Find("Viewport/Content/ServoNode/Content");
                for (int i = 1; i <= 4; i++)
                {
                    Transform node = parent2.Find("Node" + i);
                    node.Find("Left").gameObject.SetActive(false);
                    node.Find("Right").gameObject.SetActive(false);
                }
            }
            else
            {
                // On reconnect the panel and arrows are rebuilt from the cached servo ids and
                // position.
                UpdateArmInfo();
            }
        }

        //机械臂具体信息
        void OnRobomasterArmPositionSubscribe(params object[] args)
        {
            // args[0] is unboxed as a Vector2 and cached, so the arm panel can be redrawn later
            // without new data.
            Vector2 res = (Vector2)args[0];
            ArmPosition = res;

            UpdateArmInfo();
        }

        void OnArmServoID(params object[] args)
        {
            BRIRERELArmServoIDParamValue res = (BRIRERELArmServoIDParamValue)args[0];

            // A payload is accepted only when both servo ids differ from kInvalidServoID.
            // Otherwise the previous pair and the current display are kept.
            if (res.MainServoID != BRIRERELArmServoIDParamValue.kInvalidServoID && res.ViceServoID != BRIRERELArmServoIDParamValue.kInvalidServoID)
            {
                armServoIDParamValue = res;
                UpdateArmInfo();
            }
        }

        /// <summary>
        /// Handles the controller's control-mode push, as distinct from the parameterless
        /// OnArmMode, which the mode button calls.
        /// </summary>
        void OnArmMode(params object[] args)
        {
            BRIRERELArmControlMode res = (BRIRERELArmControlMode)args[0];
            // Mode holds the load-mode button, whose label depends on the current state.
            Transform armModeTransform = transform.Find("Viewport/ModulesInfo/ArmInfo/Mode");

            switch (res)
            {
                // In AC_UNLOAD the button is shown with the "turn on" label. In AC_LOAD it is
                // shown with the "turn off" label.
                case BRIRERELArmControlMode.AC_UNLOAD: // 未开启负载模式
                    armModeTransform.gameObject.SetActive(true);
                    armModeTransform.Find("Button/Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_on";
                    break;
                case BRIRERELArmControlMode.AC_LOAD:// 开启负载模式
                    armModeTransform.gameObject.SetActive(true);
                    armModeTransform.Find("Button/Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_off";
                    break;
                // In AC_READY the label is reset to "turn on" and the whole Mode object is hidden.
                // Any other value leaves the UI unchanged.
                case BRIRERELArmControlMode.AC_READY:// 机械臂处于准备状态
                    armModeTransform.Find("Button/Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_on";
                    armModeTransform.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            // Every value is stored, including unhandled ones. OnArmMode() reads this field to
            // decide which command the button sends.
            ArmMode = res;
        }


        //打开/关闭扩展集线器灯光
        public void OnSensorShow(int num)
        {
            // Called from node Node{num}'s toggle. It reads the toggle's new state, so it runs
            // after the toggle has already changed.
            bool isOn = transform.Find("Viewport/Content/SensorNode/Content/Node" + num).GetComponent<Toggle>().isOn;
            // The sensor adapter info subscription is switched on or off to match this one toggle,
            // whichever node it belongs to.
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableSensorAdapterInfoSubscribe, new BRIRERELBoolParamValue(isOn));
            if (isOn)
            {
                // Only turning a toggle on selects the adapter and opens the panel. Turning it off
                // keeps the previous selection and leaves the panel open.
                CurrentActiveSensorAdapter = num;
                transform.Find("Viewport/ModulesInfo/SensorAdapterInfo").GetComponent<Toggle>().isOn = true;
                UpdateSensorAdapterInfo(num);
            }
            // When the toggle turns on, the LED gets a FlashMode_Forever colour, which is replaced
            // three seconds later. When it turns off, FlashMode_Always is sent at once.
            SendSensorAdapterLightOn(num, isOn);
        }
        /// <summary>
        /// Fills the sensor adapter detail panel. The firmware version arrives through an
        /// asynchronous reply, while the name, ID and port data are set right away from cached
        /// data.
        /// </summary>
        private void UpdateSensorAdapterInfo(int num)
        {
            BRIRERELKeys version;
            switch (num)
            {
                case 1:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion1;
                    break;
                case 2:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion2;
                    break;
                case 3:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion3;
                    break;
                case 4:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion4;
                    break;
                case 5:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion5;
                    break;
                default:
                // Any num outside 1 to 5, including -1, uses the sixth version key.
                case 6:
                    version = BRIRERELKeys.BRIRERELRobomasterSensorAdapterFirmwareVersion6;
                    break;
            }

            Transform sensorAdapter = transform.Find("Viewport/ModulesInfo/SensorAdapterInfo");

            // The reply may arrive after this view is destroyed. The null check on the captured
            // Transform relies on Unity reporting destroyed objects as null. On failure the old
            // version text is left as it was.
            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(version, (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    string versionstr = Languages.GetTextByKey("setting_modules_version") + ": " + result.Value.StringValue;
                    if (sensorAdapter != null)
                    {
                        sensorAdapter.Find("Version").GetComponent<Text>().text = versionstr;
                    }
                }
            });

            string name = Languages.GetTextByKey("setting_modules_sensor");
            // The ID line is the localised label followed by ": " and num, for example the label,
            // then ": 2".
            string id = Languages.GetTextByKey("setting_modules_info_ID") + ": " + num;
            sensorAdapter.Find("Name").GetComponent<Text>().text = name;
            sensorAdapter.Find("ID").GetComponent<Text>().text = id;


            // "NA" stays in place when no cached entry has this adapter id, for example before the
            // first data push.
            string IOPort1Value = "NA"; ;
            string IOPort2Value = "NA";
            string ADCPort1Value = "NA";
            string ADCPort2Value = "NA";

            // The first entry with a matching SensorAdapterID wins; any later duplicates are
            // ignored.
            foreach (BRIRERELSensorAdapterData data in SensorAdapterDataList)
            {
                if (data.SensorAdapterID == num)
                {
                    IOPort1Value = data.ValueIO1.ToString();
                    IOPort2Value = data.ValueIO2.ToString();
                    ADCPort1Value = data.ValueADC1.ToString();
                    ADCPort2Value = data.ValueADC2.ToString();
                    break;
                }
            }

            string IOPort1Data = "IO: " + IOPort1Value;
            string IOPort2Data = "IO: " + IOPort2Value;
            string ADCPort1Data = "ADC: " + ADCPort1Value;
            string ADCPort2Data = "ADC: " + ADCPort2Value;

            // Each port line is built as "<label with XXX replaced by the port number>: IO: v,
            // ADC: v". For example, IO 1 and ADC 512 give "...: IO: 1, ADC: 512" for port 1.
            string port1 = Languages.GetTextByKey("setting_modules_info_data_port").Replace("XXX", "1") + ": " + IOPort1Data + ", " + ADCPort1Data;
            string port2 = Languages.GetTextByKey("setting_modules_info_data_port").Replace("XXX", "2") + ": " + IOPort2Data + ", " + ADCPort2Data;

            sensorAdapter.Find("Port1Data").GetComponent<Text>().text = port1;
            sensorAdapter.Find("Port2Data").GetComponent<Text>().text = port2;
        }



        //打开/关闭TOF灯光
        public void OnTOFShow(int num)
        {
            // Same flow as OnSensorShow, for TOF node Node{num} and the TOF info subscription.
            bool isOn = transform.Find("Viewport/Content/TOFNode/Content/Node" + num).GetComponent<Toggle>().isOn;
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableTOFInfoSubscribe, new BRIRERELBoolParamValue(isOn));
            if (isOn)
            {
                CurrentActiveTOF = num;
                transform.Find("Viewport/ModulesInfo/TOFInfo").GetComponent<Toggle>().isOn = true;
                UpdateTOFInfo(num);
            }
            SendTOFLightOn(num, isOn);
        }
        /// <summary>
        /// Fills the TOF detail panel with the version (fetched asynchronously), the name, the ID
        /// and the distance.
        /// </summary>
        private void UpdateTOFInfo(int num)
        {
            BRIRERELKeys version;
            switch (num)
            {
                case 1:
                    version = BRIRERELKeys.BRIRERELRobomasterTOFFirmwareVersion1;
                    break;
                case 2:
                    version = BRIRERELKeys.BRIRERELRobomasterTOFFirmwareVersion2;
                    break;
                case 3:
                    version = BRIRERELKeys.BRIRERELRobomasterTOFFirmwareVersion3;
                    break;
                default:
                // Ids other than 1 to 3, including -1 before any selection, use the fourth TOF
                // version key.
                case 4:
                    version = BRIRERELKeys.BRIRERELRobomasterTOFFirmwareVersion4;
                    break;
            }

            Transform tof = transform.Find("Viewport/ModulesInfo/TOFInfo");

            // The callback writes only the Version text, and only if the captured panel still
            // exists and the request succeeded.
            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(version, (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    string versionstr = Languages.GetTextByKey("setting_modules_version") + ": " + result.Value.StringValue;
                    if (tof != null)
                    {
                        tof.Find("Version").GetComponent<Text>().text = versionstr;
                    }
                }
            });

            string name = Languages.GetTextByKey("setting_modules_TOF");
            string id = Languages.GetTextByKey("setting_modules_info_ID") + ": " + num;
            tof.Find("Name").GetComponent<Text>().text = name;
            tof.Find("ID").GetComponent<Text>().text = id;

            // Fallback used when no cached reading has this TOF id. Through the integer division
            // below it shows as "-1 cm".
            int distanceValue = -10;

            foreach (DJITOFSubscribeData data in TOFDataList)
            {
                if (data.TOFID == num)
                {
                    distanceValue = data.Distance;
                    break;
                }
            }

            // distanceValue / 10 is integer division, so the fraction is dropped. For example, 257
            // shows as "25 cm" and 9 shows as "0 cm".
            string distanceData = Languages.GetTextByKey("setting_modules_info_data_distance_value") + ": " + distanceValue / 10 + " cm";
            tof.Find("Dist").GetComponent<Text>().text = distanceData;
        }


        //打开/关闭舵机灯光
        public void OnServoShow(int num)
        {
            // Reads the servo node's toggle after the change and sets the servo info subscription
            // to match.
            bool isOn = transform.Find("Viewport/Content/ServoNode/Content/Node" + num).GetComponent<Toggle>().isOn;
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableServoInfoSubscribe, new BRIRERELBoolParamValue(isOn));

            if (isOn)
            {
                // Selects the servo, opens its detail panel and fills it from the cached data.
                Transform servo = transform.Find("Viewport/ModulesInfo/ServoInfo");
                CurrentActiveServo = num;
                servo.GetComponent<Toggle>().isOn = true;
                UpdateServoInfo(num);
            }
            SendServoLightOn(num, isOn);
        }
        /// <summary>
        /// Fills the servo detail panel: version (asynchronous), name, ID and an angle converted
        /// from the raw reading.
        /// </summary>
        private void UpdateServoInfo(int num)
        {
            BRIRERELKeys version;
            switch (num)
            {
                case 1:
                    version = BRIRERELKeys.BRIRERELRobomasterServoFirmwareVersion1;
                    break;
                case 2:
                    version = BRIRERELKeys.BRIRERELRobomasterServoFirmwareVersion2;
                    break;
                default:
                // Ids other than 1 and 2, including 4 and -1, use the third servo version key.
                case 3:
                    version = BRIRERELKeys.BRIRERELRobomasterServoFirmwareVersion3;
                    break;
            }

            Transform servo = transform.Find("Viewport/ModulesInfo/ServoInfo");

            // For servo 4 the version text is blanked first. The request below still uses the
            // third key, and a successful reply overwrites the blank.
            if(num == 4)
            {
                servo.Find("Version").GetComponent<Text>().text = "";
            }


            // The asynchronous reply writes into the Transform captured above; the null check
            // skips the write if the panel has since been destroyed.
            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(version, (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    string versionstr = Languages.GetTextByKey("setting_modules_version") + ": " + result.Value.StringValue;
                    if (servo != null)
                    {
                        servo.Find("Version").GetComponent<Text>().text = versionstr;
                    }
                }
            });

            string name = Languages.GetTextByKey("setting_modules_servo");
            string id = Languages.GetTextByKey("setting_modules_info_ID") + ": " + num;
            servo.Find("Name").GetComponent<Text>().text = name;
            servo.Find("ID").GetComponent<Text>().text = id;

            // -10000 marks "no reading". It is matched exactly below to leave the angle line
            // empty.
            int angleValue = -10000;

            foreach (ServoSubscribeData data in ServoDataList)
            {
                if (data.ServoID == num)
                {
                    angleValue = data.Angle;
                    break;
                }
            }

            // The raw value is scaled by 360/2048 and shifted by -180, with one decimal place.
            // Example: 1024 gives 180-180 = "0.0°", 1536 gives "90.0°" and 0 gives "-180.0°".
            // angleValue*360 is computed in int before the float division.
            string angleData = angleValue == -10000 ? "" : Languages.GetTextByKey("setting_modules_info_data_angular") + ": " + (angleValue * 360 / 2048.0f - 180).ToString("F1") + "°";
            servo.Find("Angle").GetComponent<Text>().text = angleData;
        }


        //打开/关闭夹爪灯光
        public void OnGripperShow()
        {
            // The gripper has one node, so no id is passed. Only the claw info subscription is
            // toggled; there is no LED call for the gripper here.
            bool isOn = transform.Find("Viewport/Content/GripperNode/Content/Node1").GetComponent<Toggle>().isOn;
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableClawInfoSubscribe, new BRIRERELBoolParamValue(isOn));

            if (isOn)
            {
                // The panel is opened only when the toggle turns on. Turning it off does not close
                // it.
                transform.Find("Viewport/ModulesInfo/GripperInfo").GetComponent<Toggle>().isOn = true;

                UpdateGripperInfo();
            }
        }
        /// <summary>
        /// Sets the gripper's name at once and its firmware version when the asynchronous reply
        /// succeeds.
        /// </summary>
        private void UpdateGripperInfo()
        {
            Transform gripper = transform.Find("Viewport/ModulesInfo/GripperInfo");

            Singleton<BRIRERELServiceManager>.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterClawFirmwareVersion, (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    string versionstr = Languages.GetTextByKey("setting_modules_version") + ": " + result.Value.StringValue;
                    if (gripper != null)
                    {
                        gripper.Find("Version").GetComponent<Text>().text = versionstr;
                    }
                }
            });

            string name = Languages.GetTextByKey("setting_modules_gripper");
            gripper.Find("Name").GetComponent<Text>().text = name;
        }



        //打开/关闭机械臂灯光
        public void OnRoboticArmShow()
        {
            // Toggles the arm info subscription to match Node1's state. Like the gripper, this
            // path sends no LED command.
            bool isOn = transform.Find("Viewport/Content/RoboticArmNode/Content/Node1").GetComponent<Toggle>().isOn;
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableArmInfoSubscribe, new BRIRERELBoolParamValue(isOn));

            if (isOn)
            {
                transform.Find("Viewport/ModulesInfo/ArmInfo").GetComponent<Toggle>().isOn = true;

                UpdateArmInfo();
            }
        }
        /// <summary>
        /// Rebuilds the arm panel from the cached servo ids and position, then moves the direction
        /// arrows onto the matching servo nodes. It is called from several callbacks, so it must be
        /// safe to run repeatedly.
        /// </summary>
        private void UpdateArmInfo()
        {
            Transform arm = transform.Find("Viewport/ModulesInfo/ArmInfo");

            string name = Languages.GetTextByKey("setting_modules_robotic_arm");
            arm.Find("Name").GetComponent<Text>().text = name;

            // Each servo id is turned into a localisation key by appending it to
            // "setting_system_module_number_". For example, id 2 gives
            // "setting_system_module_number_2".
            string mainServoID = Languages.GetTextByKey("setting_modules_main_servo_id") + ": " + Languages.GetTextByKey("setting_system_module_number_" + armServoIDParamValue.MainServoID);
            string viceServoID = Languages.GetTextByKey("setting_modules_vice_servo_id") + ": " + Languages.GetTextByKey("setting_system_module_number_" + armServoIDParamValue.ViceServoID);
            arm.Find("MainServoID").GetComponent<Text>().text = mainServoID;
            arm.Find("ViceServoID").GetComponent<Text>().text = viceServoID;

            // The position is written as "X[x] Y[y]" using the default float formatting of the
            // cached Vector2.
            string position = Languages.GetTextByKey("setting_modules_info_data_position") + ": " + "X[" + ArmPosition.x + "]" + " " + "Y[" + ArmPosition.y + "]";
            arm.Find("Position").GetComponent<Text>().text = position;

            Transform parent = transform.Find("Viewport/Content/ServoNode/Content");
            // Clears all arrows first, so that only the current main and vice nodes keep one after
            // the update.
            for (int i = 1; i <= 4; i++)
            {
                Transform node = parent.Find("Node" + i);
                node.Find("Left").gameObject.SetActive(false);
                node.Find("Right").gameObject.SetActive(false);
            }

            // Find returns null when no node has that number, for example an id outside 1 to 4.
            // The arrow is then skipped instead of throwing.
            if (parent.Find("Node" + armServoIDParamValue.ViceServoID) != null)
            {
                parent.Find("Node" + armServoIDParamValue.ViceServoID).Find("Left").gameObject.SetActive(true);
            }

            if (parent.Find("Node" + armServoIDParamValue.MainServoID) != null)
            {
                // The main servo's node gets the Right arrow and the vice servo's node gets the
                // Left arrow. If both ids are the same, that node shows both.
                parent.Find("Node" + armServoIDParamValue.MainServoID).Find("Right").gameObject.SetActive(true);
            }
        }




        //重新校准机械臂
        public void OnCalibrateArm()
        {
            // Opens the calibration view through the global event system; no data is sent to the
            // robot from here.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[]{ ModuleType.MT_RoboticArmCalibrate });
        }

        //卸载机械臂
        public void OnUnInstallArm()
        {
            // The uninstall command is sent only if the user confirms the prompt. Cancelling does
            // nothing.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_modules_robotic_arm_uninstall_promote_desc"), () =>{

                // The waiting flag is raised before the request and cleared in the reply callback.
                // If the callback never runs, the flag stays raised.
                COMMON.Waitting.Value = true;
                mControl.SendRoboticArmUnInstall((bool res) =>
                {
                    COMMON.Waitting.Value = false;
                    if (res)
                    {
                        // The success prompt gets an empty callback and the failure prompt gets
                        // null; otherwise the two prompts differ only in their text.
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_unintsall_arm_sucess"), () => { }, "", "");
                    }
                    else
                    {
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_fail"), null, "", "");
                    }
                });
                
            }, null, null, null, Languages.GetTextByKey("setting_system_robotic_arm_uninstall_confirm_button"));
        }

        //配置机械臂负荷模式
        public void OnArmMode()
        {
            // Only AC_UNLOAD leads to switching the load mode on. AC_LOAD, AC_READY and any other
            // stored mode send AC_UNLOAD instead.
            bool isOpen = false;
            if (ArmMode == BRIRERELArmControlMode.AC_UNLOAD)
            {
                isOpen = true;
            }
            else
            {
                isOpen = false;
            }

            // Looked up before the asynchronous calls and captured by the callbacks. The later
            // null checks skip label updates once the view has been destroyed.
            Button button = transform.Find("Viewport/ModulesInfo/ArmInfo/Mode/Button").GetComponent<Button>();
            if (isOpen)
            {
                // Turning load mode on needs confirmation, and cancelling resets the label to
                // "turn on". Turning it off is sent without a prompt.
                InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_turn_on_tip_content"), () =>
                {
                    // A successful reply only changes the label and shows a toast. ArmMode itself
                    // changes only when the control-mode listener receives a push.
                    mControl.SendRoboticArmControlMode(BRIRERELArmControlMode.AC_LOAD, (bool res) =>
                    {
                        if (res)
                        {
                            if (button != null)
                            {
                                button.transform.Find("Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_off";
                                Toast.MakeMessage(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_on_toast"), ToastSheme.Sucess);
                            }
                        }
                        else
                        {
                            // On failure the label goes back to "turn on", matching the mode that
                            // is still in effect.
                            if (button != null)
                            {
                                button.transform.Find("Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_on";
                            }
                        }
                    });

                }, () =>
                {
                    if (button != null)
                    {
                        button.transform.Find("Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_on";
                    }
                }, Languages.GetTextByKey("common_popup_warning"));
            }
            else
            {
                // On success the label becomes "turn on" and a toast is shown. On failure it stays
                // "turn off".
                mControl.SendRoboticArmControlMode(BRIRERELArmControlMode.AC_UNLOAD, (bool res) =>
                {
                    if (res)
                    {
                        if (button != null)
                        {
                            button.transform.Find("Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_on";
                            Toast.MakeMessage(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_off_toast"), ToastSheme.Sucess);
                        }
                    }
                    else
                    {
                        if (button != null)
                        {
                            button.transform.Find("Text").GetComponent<TextLanguages>().Key = "setting_system_robotic_arm_load_mode_turn_off";
                        }
                    }
                });
            }
        }

        //增加机械臂模块
        public void OnAddNodeNewArm()
        {
            Debuger.Log("log_ver1.0", "OnAddNodeNewArm");
            // Each OnAddNode* handler logs and then opens its install or address view through
            // EventMachine. None of them changes this panel directly.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[] { ModuleType.MT_RoboticArmInstall });
        }

        //增加夹爪模块
        public void OnAddNodeNewGripper()
        {
            Debuger.Log("log_ver1.0", "OnAddNodeNewGripper");
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[] { ModuleType.MT_GripperInstall });
        }

        //增加舵机模块
        public void OnAddNodeNewServo()
        {
            Debuger.Log("log_ver1.0", "OnAddNodeNewServo");
            // Servo addressing opens its own view. The servo list here updates only when a new
            // online-module push arrives.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[] { ModuleType.MT_ServoAddress });
        }

        //增加TOF模块
        public void OnAddNodeNewTOF()
        {
            Debuger.Log("log_ver1.0", "OnAddNodeNewTOF");
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[] { ModuleType.MT_TOFAddress });
        }

        //增加扩展集线器模块
        public void OnAddNodeNewSensorAdapter()
        {
            Debuger.Log("log_ver1.0", "OnAddNodeNewSensorAdapter");

            // As with the other add handlers, only a view-open event is sent from here.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, new object[] { ModuleType.MT_SensorAdapterAddress });
        }


        /// <summary>
        /// Sets a servo's LED to green (R 0, G 255, B 0). When isFlash is true it sends
        /// FlashMode_Forever at once and schedules FlashMode_Always three seconds later. When false
        /// it sends FlashMode_Always right away. Nothing is sent if mControl is null.
        /// </summary>
        private void SendServoLightOn(int id, bool isFlash)
        {
            if (mControl != null)
            {
                if (isFlash)
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 0;
                    paramValue.G = 255;
                    paramValue.B = 0;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Forever;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;

                    mControl.SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, paramValue);

                    // The clock is named, so only one delayed reset is pending at a time. A second
                    // flash within three seconds cancels the earlier one, even if it was for
                    // another servo id.
                    Singleton<ClockMachine>.Instance.DestroyClock("SendServoLightOn");
                    Singleton<ClockMachine>.Instance.CreateClock(
                        "SendServoLightOn",
                        3.0f,
                        () =>
                        {
                            DJILEDColorParamValue delayValue = new DJILEDColorParamValue();
                            delayValue.deviceID = id;
                            delayValue.R = 0;
                            delayValue.G = 255;
                            delayValue.B = 0;
                            delayValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                            delayValue.loopCount = 0;
                            delayValue.time1 = 0;
                            delayValue.time2 = 0;

                            // The delayed callback fetches the control again from the factory
                            // instead of using mControl, and sends the same colour with
                            // FlashMode_Always.
                            ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, delayValue);
                        }
                    );
                }
                else
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 0;
                    paramValue.G = 255;
                    paramValue.B = 0;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;
                    // The non-flash path also goes through the factory control. StopAllLightOn
                    // calls it with isFlash false for each online servo.
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, paramValue);
                }
            }
        }

        /// <summary>
        /// Same pattern as SendServoLightOn, for TOF devices with colour R 0, G 127, B 70 and its
        /// own clock name, "SendTOFLightOn".
        /// </summary>
        private void SendTOFLightOn(int id, bool isFlash)
        {
            if (mControl != null)
            {
                if (isFlash)
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 0;
                    paramValue.G = 127;
                    paramValue.B = 70;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Forever;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;

                    mControl.SendDeviceLEDColor(BRIRERELRobotDeviceType.ROBOT_DEVICE_TOF, paramValue);

                    // Replacing the clock by name means only the last TOF flashed within three
                    // seconds gets its delayed FlashMode_Always message.
                    Singleton<ClockMachine>.Instance.DestroyClock("SendTOFLightOn");
                    Singleton<ClockMachine>.Instance.CreateClock(
                        "SendTOFLightOn",
                        3.0f,
                        () =>
                        {
                            DJILEDColorParamValue delayValue = new DJILEDColorParamValue();
                            delayValue.deviceID = id;
                            delayValue.R = 0;
                            delayValue.G = 127;
                            delayValue.B = 70;
                            delayValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                            delayValue.loopCount = 0;
                            delayValue.time1 = 0;
                            delayValue.time2 = 0;

                            ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.ROBOT_DEVICE_TOF, delayValue);
                        }
                    );
                }
                else
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 0;
                    paramValue.G = 127;
                    paramValue.B = 70;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;
                    // The immediate FlashMode_Always message used when a TOF toggle turns off and
                    // by StopAllLightOn.
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.ROBOT_DEVICE_TOF, paramValue);
                }
            }
        }

        /// <summary>
        /// Same pattern again, for the sensor hub device type with a white colour (255, 255, 255)
        /// and the clock name "SendSensorAdapterLightOn".
        /// </summary>
        private void SendSensorAdapterLightOn(int id, bool isFlash)
        {
            if (mControl != null)
            {
                if (isFlash)
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 255;
                    paramValue.G = 255;
                    paramValue.B = 255;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Forever;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;

                    mControl.SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB, paramValue);

                    // The sensor clock is separate from the servo and TOF clocks, so flashing one
                    // module type does not cancel another type's pending reset.
                    Singleton<ClockMachine>.Instance.DestroyClock("SendSensorAdapterLightOn");
                    Singleton<ClockMachine>.Instance.CreateClock(
                        "SendSensorAdapterLightOn",
                        3.0f,
                        () =>
                        {
                            DJILEDColorParamValue delayValue = new DJILEDColorParamValue();
                            delayValue.deviceID = id;
                            delayValue.R = 255;
                            delayValue.G = 255;
                            delayValue.B = 255;
                            delayValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                            delayValue.loopCount = 0;
                            delayValue.time1 = 0;
                            delayValue.time2 = 0;

                            ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB, delayValue);
                        }
                    );
                }
                else
                {
                    DJILEDColorParamValue paramValue = new DJILEDColorParamValue();
                    paramValue.deviceID = id;
                    paramValue.R = 255;
                    paramValue.G = 255;
                    paramValue.B = 255;
                    paramValue.flashMode = DJILEDFlashMode.FlashMode_Always;
                    paramValue.loopCount = 0;
                    paramValue.time1 = 0;
                    paramValue.time2 = 0;
                    // Sent at once when not flashing, with the same colour as the flash so that
                    // only the flash mode differs.
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB, paramValue);
                }
            }
        }




        /// <summary>
        /// Sends a non-flash LED message to every id in the three cached online lists. Empty lists
        /// send nothing, and ids that went offline since the last push are not included.
        /// </summary>
        private void StopAllLightOn()
        {
            for(int i=0;i< OnlineServoIDs.Count; i++)
            {
                SendServoLightOn(OnlineServoIDs[i], false);
            }

            for (int i = 0; i < OnlineTOFIDs.Count; i++)
            {
                SendTOFLightOn(OnlineTOFIDs[i], false);
            }

            for (int i = 0; i < OnlineSensorAdapterIDs.Count; i++)
            {
                SendSensorAdapterLightOn(OnlineSensorAdapterIDs[i], false);
            }
        }
    }
}
