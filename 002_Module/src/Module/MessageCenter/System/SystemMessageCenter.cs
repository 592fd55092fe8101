/*
 * Turns robot exception reports into on-screen toasts. start loads a table of hex ID ranges into
 * the shared static MessageEntity.scopeValues and subscribes to robot connection, exception and
 * working-device keys plus a blacklist event; stop removes them again. Each exception batch is
 * filtered by the blacklist, a fixed list of hidden IDs and the IDs of the previous batch. Every
 * remaining ID is reported to analytics and shown only if its module is among the controller's
 * working devices. A disconnect clears the previous-batch list, so the same exceptions appear
 * again after reconnecting.
 */
using System;
using System.Collections.Generic;
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;

namespace Module.MessageCenter.System
{
    public class SystemMessageCenter : ISystem
    {
        private IControl mController;
        /// <summary>
        /// Holds the (start, end) ID ranges parsed from the MessageTable resource.
        /// </summary>
        private List<MyTuple<int, int>> scopeValues;

        /// <summary>
        /// Set through the blacklist event. Null or empty means no ID is blacklisted.
        /// </summary>
        private List<int> blackList = null;
        /// <summary>
        /// The previous batch of received IDs. An ID found here is treated as already shown.
        /// </summary>
        private List<int> CurrentMessageIDs = null;

        public SystemMessageCenter()
        {
            scopeValues = new List<MyTuple<int, int>>();
            CurrentMessageIDs = new List<int>();
            // Exception IDs that are never shown as toasts. start adds one more ID for the EPLite
            // product.
            NotWantToShow = new List<int> {
                0x03000101, 0x03000102, 0x01000010, 0x01001004, 0x01001005, 0x01001006, 0x01001007,
                0x18008001, 0x18009001                  // 自动调整指南针方法会导致 SDK 上报失败，故隐藏自动调整指南针的错误提示
            };
            // Device types checked against the reported online devices when the product is EPLite.
            EDUOnlineModules = new List<BRIRERELRobotDeviceType>() {
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ESC, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO,
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_CHASSIS, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_BATTERY,
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_IMU,
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GAIN_MODULE,
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_WAIST_ELECTRIC_MACHINERY, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB,
                BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SERVO, BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_GIMBAL
            };
        }

        private const int ServoInValidID = 4;

        /// <summary>
        /// Replaces the already-shown list with the caller's list object.
        /// </summary>
        public void SetCurrentMessageIDs(List<int> ids)
        {
            CurrentMessageIDs = ids;
        }

        public void start()
        {
            // The table is loaded before any listener is added, so MessageEntity has its ranges
            // before the first exception arrives.
            LoadMessageTable();
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, OnRobomasterSystemExceptions, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, OnRobomasterSystemWorkingDevices, this);
            EventMachine.Register(CommonEventID.Event_MessageCenterBlackList, OnMessageCenterBlackList);

            if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.RoboMaster_EPLite)
            {
                // Added on every start. A repeated entry does not change the Contains checks.
                NotWantToShow.Add(0x03008501);
            }
        }

        public void stop()
        {
            EventMachine.Unregister(CommonEventID.Event_MessageCenterBlackList, OnMessageCenterBlackList);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, OnRobomasterSystemExceptions, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, OnRobomasterSystemWorkingDevices, this);
        }

        public void update()
        {
        }

        private void OnRobotIsConnect(params object[] args)
        {
            // On disconnect the history is cleared, so identical exceptions after reconnecting are
            // shown again. The resident toast is also removed.
            if ((bool)args[0] == false)
            {
                CurrentMessageIDs = new List<int>();
                Toast.ClearCurrentResidentMessage();
            }
        }

        private List<BRIRERELRobotDeviceType> WorkingDeviceList;
        private List<int> NotWantToShow;
        private bool HasErrorMsg = false;
        List<BRIRERELRobotDeviceType> EDUOnlineModules = null;
        private void OnRobomasterSystemExceptions(params object[] args)
        {
            List<int> messageID = (List<int>)args[0];
            Debuger.Log("log_ver1.0", "messagecenter----->:收到的消息长度:" + messageID.Count);
            // This decimal value equals 0x01000010, which is also in NotWantToShow. It raises the
            // device-action event but never a toast, and the check runs before any filtering.
            if (messageID.Contains(16777232))
            {
                EventMachine.SendEvent(CommonEventID.Event_NeedDeviceAction);
            }
            // Reset for each batch. It becomes true if any ID that passes the blacklist and
            // hidden-ID filters has Error type, even if that ID was already shown.
            HasErrorMsg = false;
            for (int i = 0; i < messageID.Count; i++)
            {
                // 过滤黑名单
                if (blackList != null && blackList.Count > 0 && blackList.Contains(messageID[i]))
                {
                    Debuger.Log("log_ver1.0", "messagecenter----->黑名单:0x" + messageID[i].ToString("X8"));
                    continue;
                }
                // 过滤不想显示的提示
                if (NotWantToShow.Contains(messageID[i]))
                {
                    Debuger.Log("log_ver1.0", "messagecenter----->不想要的提示：0x" + messageID[i].ToString("X8"));
                    continue;
                }
                MessageEntity entity = new MessageEntity(messageID[i]);
                if (entity.MessageType == (int)Type.Error)
                {
                    HasErrorMsg = true;
                }
                // Example: batch [A, B] shows both. The next batch [A] shows none. A later [A, B]
                // shows only B, because the previous batch was [A].
                if (CurrentMessageIDs.Contains(messageID[i]))
                {
                    Debuger.Log("log_ver1.0", "messagecenter----->提示过的0x" + messageID[i].ToString("X8"));
                    continue;
                }
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("msg_id", entity.MessageId);
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_robot_exception_msg", p);
                // Analytics fire for every new ID, but the toast appears only if the entity's
                // ModuleId, cast to a device type, is in the controller's working-device list.
                if (mController.GetWorkingDeviceIDList().Contains((BRIRERELRobotDeviceType)entity.ModuleId))
                {
                    ShowMessage(entity);
                    EventMachine.SendEvent(CommonEventID.Event_Exception, messageID[0]);
                }

            }
            // Stores the whole received list by reference, including blacklisted and hidden IDs.
            CurrentMessageIDs = messageID;
        }

        private void OnMessageCenterBlackList(params object[] args)
        {
            // A null argument array clears the blacklist.
            if (args == null)
            {
                blackList = null;
                return;
            }
            blackList = (List<int>)args[0];
        }

        /// <summary>
        /// 加载异常消息对应表
        /// </summary>
        private void LoadMessageTable()
        {
            // Reads the "MessageTable" text asset from Resources. The parsed ranges are also
            // assigned to the static MessageEntity.scopeValues, which every entity shares.
            string text = UnityEngine.Resources.Load<UnityEngine.TextAsset>("MessageTable").text;
            scopeValues = Parse(text);
            MessageEntity.scopeValues = scopeValues;
        }

        private void ShowMessage(MessageEntity entity)
        {
            // 引导模式屏蔽错误提示
            if (GlobeValue.IsInGuidanceState)
            {
                return;
            }
            if (entity == null)
            {
                return;
            }
            Debuger.Log("log_ver1.0", "messagecenter----->ShowMessage: content:" + entity.Description + " msgCode:" + entity.MessageCode + " type:" + entity.ModuleId);
            // Debug entries are only logged. Notification, Warning and Error map to the Normal,
            // Warning and Error toast schemes, and any other type value logs an error.
            if (entity.MessageType == (int)Type.Debug)
            {
                UnityEngine.Debug.LogWarning("messagecenter----->调试类异常消息:" + entity.Description + "  消息id:" + entity.MessageId);
                return;
            }
            if (entity.MessageType == (int)Type.Notfication)
            {
                Toast.MakeMessage(entity.Description, ToastSheme.Normal);
                return;
            }
            if (entity.MessageType == (int)Type.Warning)
            {
                Toast.MakeMessage(entity.Description, ToastSheme.Warning);
                return;
            }
            if (entity.MessageType == (int)Type.Error)
            {
                Toast.MakeMessage(entity.Description, ToastSheme.Error);
                Debuger.Log("log_ver1.0", "messagecenter-----> error 级别的异常消息: " + entity.ModuleId + ", " + entity.MessageId);
                return;
            }

            UnityEngine.Debug.LogError("wrong messageType.message id:" + entity.MessageId);
        }

        /// <summary>
        /// 解析异常消息表。
        /// </summary>
        private List<MyTuple<int, int>> Parse(string text)
        {

            List<MyTuple<int, int>> _scopeValues = new List<MyTuple<int, int>>();
            // Each line is trimmed, which also drops a trailing '\r'. Blank lines and lines
            // starting with '#' are skipped.
            string[] rows = text.Split(new char[] { '\n' });
            foreach (string r in rows)
            {
                string row = r.Trim();
                if (string.IsNullOrEmpty(row) || row.StartsWith("#"))
                {
                    continue;
                }
                string[] strs = row.Split(new char[] { ',' });
                // A single malformed line discards the whole table and returns an empty list.
                if (strs.Length != 2)
                {
                    UnityEngine.Debug.LogError("format error in MessageTable");
                    return new List<MyTuple<int, int>>();
                }
                // Parses base-16 text, so "03000000,030000FF" gives the range (50331648,
                // 50331903).
                int startValue = Convert.ToInt32(strs[0], 16);
                int endValue = Convert.ToInt32(strs[1], 16);
                MyTuple<int, int> mt = new MyTuple<int, int>(startValue, endValue);
                _scopeValues.Add(mt);
            }
            return _scopeValues;
        }

        static int MaxWorkingDevicesNum = 0x10;
        private void OnRobomasterSystemWorkingDevices(params object[] args)
        {
            // The latest device list is kept in WorkingDeviceList, replacing the previous one.
            List<BRIRERELRobotDeviceType> devices = (List<BRIRERELRobotDeviceType>)args[0];
            Debuger.Log("log_ver1.0", "messagecenter----->在线设备个数:" + devices.Count);
            if (BRIRERELProductManager.defaultManager().Type == BRIRERELProductType.RoboMaster_EPLite)
            {
                for (int i = 0; i < EDUOnlineModules.Count; i++)
                {
                    if (!devices.Contains(EDUOnlineModules[i]))
                    {
                        break;
                    }
                }
            }
            else
            {
                int onlineNum = devices.Count;
                int exceptNum = MaxWorkingDevicesNum;
            }
            WorkingDeviceList = devices;
        }
    }
}
