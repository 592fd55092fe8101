/*
 * Tracks the connected robot's firmware version and compares it with a version table bundled in
 * StreamingAssets. start subscribes to product changes and four events, and stores the table's
 * RMS1_Battle entry in GlobeValue.BattleVersion; stop removes the subscriptions. The firmware
 * string arrives separately through Event_RobotDeviceCfg. On a new connection, a controller pull
 * that reports success triggers a comparison of that string with the table entry for the current
 * product. The comparison sets GlobeValue.VersionComparison and raises
 * Event_Logic_VersionComparison. Separate handlers show the matching prompt and check a feature's
 * minimum firmware on request.
 */
using DG.Tweening;
using BRIREREL;
using BRIREREL.Base;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using Base.AppService;
using BRIREREL.Foundations;
using LOGIC;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Base.CONTROL;
using Debuger = BRIREREL.Foundations.Debuger;
using EventMachine = COMMON.EventMachine;
using File = System.IO.File;
using Object = System.Object;
using Array = System.Array;
using COMMON;
using Common = COMMON.Common;

namespace Module.VersionComparison.System
{
    public class SystemVersionComparison : ISystem
    {
        private IControl mController = null;
        /// <summary>
        /// Created on first use, with simulated or real mode taken from GlobeValue.IsSimulator at
        /// that moment. Later changes to the flag do not replace the cached controller.
        /// </summary>
        private IControl Controlller
        {
            get
            {
                if (mController == null)
                {
                    mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                }
                return mController;
            }
        }
        /// <summary>
        /// Product type last reported. start seeds it from the current product before any change
        /// event arrives.
        /// </summary>
        private BRIRERELProductType ProductType;
        public void start()
        {
            ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductChanged;
            OnProductChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotConnect);
            EventMachine.Register(CommonEventID.Event_RobotDeviceCfg, OnGetDeviceCfg);
            EventMachine.Register(CommonEventID.Event_Logic_VersionComparisonInfoShow, OnInfoShow);
            EventMachine.Register(CommonEventID.Event_CheckFunctionVersionIsVaild, OnCheckFunctionVersionIsVaild);

            // Receives -1 when the table file is missing or has no RMS1_Battle entry.
            GlobeValue.BattleVersion = GetMatchVersion("RMS1_Battle");
        }

        public void stop()
        {
            ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductChanged;
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotConnect);
            EventMachine.Unregister(CommonEventID.Event_RobotDeviceCfg, OnGetDeviceCfg);
            EventMachine.Unregister(CommonEventID.Event_Logic_VersionComparisonInfoShow, OnInfoShow);
            EventMachine.Unregister(CommonEventID.Event_CheckFunctionVersionIsVaild, OnCheckFunctionVersionIsVaild);
        }

        public void update()
        {
        }
        void OnProductChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            ProductType = productType;
        }
        private bool _isConnect = false;
        void OnRobotConnect(params object[] args)
        {
            // Only real transitions are handled. A repeated true or false returns early, so the
            // pull below runs once per connection. Because the field starts false, an initial
            // false event does nothing.
            if (_isConnect != (bool)args[0])
            {
                _isConnect = (bool)args[0];
            }
            else
            {
                return;
            }
            if (!_isConnect)
            {
                // Resets the comparison result to 0 and the firmware string to the "none"
                // sentinel, which both version checks treat as unknown.
                GlobeValue.VersionComparison = 0;
                mFirmwareVersion = "none";
            }
            else
            {
                // 引导模式下需忽略版本判断
                if (GlobeValue.IsInGuidanceState) return;

                //正在升级中，忽略版本判断
                if (GlobeValue.IsInUpgrading) return;

                // result[0] is read as a success flag. The comparison then needs mFirmwareVersion
                // to have been set by Event_RobotDeviceCfg; otherwise VersionMatched returns at
                // its "none" check.
                Controlller.PullValue((BRIRERELKeys)(GlobeKeys.KEYS_RobotCfgBC.ToInt()), (result) =>
                {
                    if ((bool)result[0])
                    {
                        VersionMatched();
                    }
                });
            }
        }

        void OnGetDeviceCfg(params object[] args)
        {
            mFirmwareVersion = (string)args[0];
        }

        void OnInfoShow(params object[] args)
        {
            // args[0] decides whether dismissing the prompt also sends Event_Logic_EnterMenu.
            bool isBack2Menu = (bool)args[0];

            // -1 (firmware newer than the table) and 1 (firmware older) show prompts with
            // different body text. 0 shows nothing.
            if (GlobeValue.VersionComparison == -1)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("version_comparison_info1"),
                    () =>
                    {
                        if (isBack2Menu) EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
                    }
                    , Languages.GetTextByKey("version_comparison_info_title"), Languages.GetTextByKey("version_comparison_info_btn"));
            }
            else if (GlobeValue.VersionComparison == 1)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("version_comparison_info2"),
                    () =>
                    {
                        if (isBack2Menu) EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
                    }
                    , Languages.GetTextByKey("version_comparison_info_title"), Languages.GetTextByKey("version_comparison_info_btn"));
            }
        }
        void VersionMatched()
        {
            if (mFirmwareVersion == "none") return;

            // Compares only the two characters at index 3. For example, "01.02.0300" yields "02",
            // which is 2. A shorter string or non-digit characters make this throw.
            int version = int.Parse(mFirmwareVersion.Substring(3, 2));

            // The Firmware entry is the default. The switch reads a different entry only for
            // RoboMaster_EDU, and reads the same one again for Bear.
            int match = GetMatchVersion(@"RMS1_Firmware");
            switch (ProductType)
            {
                case BRIRERELProductType.Bear:
                     match = GetMatchVersion(@"RMS1_Firmware");
                    break;
                case BRIRERELProductType.RoboMaster_EDU:
                     match = GetMatchVersion(@"RMS1_EDU_Firmware");
                    break;
                default:
                    break;
            }
            // -1 means the file is missing or the entry is absent. The path is logged and no event
            // is sent.
            if (match == -1)
            {
                Debuger.Log("log_ver1.0", new string[] { "无法找到文件：" + mPath });
                return;
            }
            // When the versions are equal, VersionComparison keeps its previous value (0 after a
            // disconnect), but the event is still sent.
            if (version > match)
            {
                GlobeValue.VersionComparison = -1;
            }
            else if (version < match)
            {
                GlobeValue.VersionComparison = 1;
            }
            EventMachine.SendEvent(CommonEventID.Event_Logic_VersionComparison);
        }
        /// <summary>
        /// Reads the file on every call and splits it into comma-terminated entries of the form
        /// name[number]. For "RMS1_Battle[3],RMS1_Firmware[12],", the name "RMS1_Firmware" returns
        /// 12. Text after the last comma is never examined, and names must match exactly, including
        /// any whitespace between entries. Returns -1 when the file is missing or no name matches.
        /// An entry without brackets, or with a non-numeric value, throws.
        /// </summary>
        int GetMatchVersion(string device)
        {
            int result = -1;
            if (File.Exists(mPath))
            {
                string content = File.ReadAllText(mPath);
                int pos = 0;
                int index = content.IndexOf(@",", pos);
                while (index != -1)
                {
                    string temp = content.Substring(pos, index - pos);
                    string tempDevice = temp.Substring(0, temp.IndexOf(@"["));
                    string tempVersion = temp.Substring(temp.IndexOf(@"[") + 1, temp.IndexOf(']') - temp.IndexOf(@"[") - 1);
                    if (tempDevice == device)
                    {
                        result = int.Parse(tempVersion);
                        break;
                    }
                    pos = index + 1;
                    index = content.IndexOf(@",", pos);
                }
            }
            return result;
        }


        void OnCheckFunctionVersionIsVaild(params object[] args)
        {
            // args[0] is the minimum version string. An optional args[1] is an Action<bool> that
            // receives the outcome.
            string minVersion = (string)args[0];
            global::System.Action<bool> callback = null;
            if (args.Length >= 2)
            {
                callback= (global::System.Action<bool>)args[1];

            }

            // If the firmware is unknown (not yet received, or after a disconnect), the callback
            // gets false and no prompt is shown.
            if (mFirmwareVersion == "none")
            {
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            var vSubFrimwareVersion = mFirmwareVersion;

            // Unlike VersionMatched, this passes the whole version string to
            // FirmwareUtils.CompareVersion. A non-negative result counts as meeting the
            // requirement.
            int compareResult = Module.FirmwareUpgrade.FirmwareUtils.CompareVersion(vSubFrimwareVersion, minVersion);

            Debuger.Log("log_ver1.0", new string[] { "SystemVersionComparison-----> 当前机器人的固件版本号：" + mFirmwareVersion });
            if (compareResult >= 0)
            {
                Debuger.Log("log_ver1.0", new string[] { "SystemVersionComparison-----> 固件版本号满足功能要求：" + minVersion });
                if(callback!=null)
                {
                    callback(true);
                }
            }
            else
            {
                Debuger.Log("log_ver1.0", new string[] { "SystemVersionComparison-----> 固件版本号不满足功能要求: " + minVersion });
                // A failed check shows the "older firmware" prompt with no dismiss action, then
                // reports false.
                InfoShow.ShowPrompt(Languages.GetTextByKey("version_comparison_info2"),
                    null
                    , Languages.GetTextByKey("version_comparison_info_title"), Languages.GetTextByKey("version_comparison_info_btn"));
                if (callback != null)
                {
                    callback(false);
                }
            }
        }


        /// <summary>
        /// "none" is the sentinel for "no version known yet".
        /// </summary>
        private string mFirmwareVersion = "none";
        /// <summary>
        /// Static path shared by all instances and used by every GetMatchVersion call.
        /// </summary>
        private static string mPath = Common.GetStreamingAssetsPath + @"/AppVerisonsCfg.txt";
    }
}
