/*
 * Forwards app, module and gameplay activity to AnalyticTool as named events, each with a
 * string-to-string attribute dictionary. Start ties setup to the System/ProductImprove setting:
 * when its listener receives true, Initilize starts AnalyticTool, schedules the version and device
 * reports and subscribes the handlers to EventMachine. OnDestroy calls Exit, which ends the tool
 * and removes the same subscriptions. Each handler either sends one counted event (Event) or opens
 * or closes a timed span (EventBegin/EventEnd), and the begin and end calls carry the same
 * attribute key and value. Little state is kept between calls: whether setup has run, whether the
 * first menu timing has ended, and whether a challenger mode is active, which changes how custom
 * skills are labelled.
 */
using System.Collections.Generic;
using Base.Analytic;
using Base.TOOL;
using BRIREREL.Foundations;
using LOGIC;
using Module.Challenger;
using Module.SinglePlayer;
using UnityEngine;

namespace COMMON
{
    public class AnalyticManager : MonoBehaviour
    {
        /// <summary>
        /// Names of app-level events. Each member's ToString() is the event name that gets sent, so
        /// renaming a member changes the reported event name.
        /// </summary>
        enum APPEventID
        {
            rm_app_version,
            rm_app_device_type,
            rm_app_enter_menu_time,
            
        }
        
        /// <summary>
        /// Names of feature and module events, sent through ToString() like APPEventID. The
        /// attribute values, not the member, tell which feature or page a given event refers to.
        /// </summary>
        enum BaseEventID
        {
            rm_app_main_function_usage,
            rm_app_module_stay_duration,
            rm_app_function_stay_duration,
            rm_app_wifi_mode,//Wifi链接控制方式：普通  摇臂  赛车
            rm_app_wifi_mode_duration,//链接各种方式的时长
            rm_app_single_shoot,//射击
            rm_app_page,//分享视频 专栏 编程指南
            rm_app_battle_start,//针对和赛道开始的事件统计（平台赛模式，赛道赛模式）
            rm_app_battle_function_usage,//针对和赛道内用户操作的统计（攻防模式，赛道赛模式）
            rm_app_battle_referee_control,//针对和赛道内裁判操作的统计（平台赛模式，赛道赛模式）
            
        }

        /// <summary>
        /// Guards Initilize and Exit, so AnalyticTool start and end and the subscriptions happen
        /// once per pairing, even if the setting reports true several times.
        /// </summary>
        private bool _isInitilize = false;
        
        /// <summary>
        /// Set when the single player, battle or lab module opens; opening any other module type
        /// leaves it unchanged.
        /// </summary>
        private ModuleType mCurrModuleType;
        
        /// <summary>
        /// Becomes true once the first menu-time span has ended. After that, every
        /// rm_app_enter_menu_time request is ignored, so only the first menu entry in this
        /// component's lifetime is timed.
        /// </summary>
        private bool _IsFirstEnterMenu = false;

        /// <summary>
        /// True between the StartChallengerMode and EndChallengerMode events; OnCustomSkill reads
        /// it to choose the usage type.
        /// </summary>
        private bool _EnterChallenger = false;

        private IDataNode _SingleLauncherModeData;

        /// <summary>
        /// The listener is attached before the node's own value is written back. If that write
        /// notifies listeners, OnEnableAnalytic receives the current setting, and analytics start
        /// at launch when the setting is on.
        /// </summary>
        private void Start()
        {
            var node = SettingManager.GetSettingData("System","ProductImprove");
            node.StartListener(OnEnableAnalytic);
            SettingManager.SetValue(node.GetValue<bool>(),"System","ProductImprove");
        }

        private void OnDestroy()
        {
            // Exit returns at once when Initilize never ran, so destroying the component with
            // analytics off does nothing.
            Exit();
        }

        /// <summary>
        /// Starts analytics and subscribes all handlers. The flag turns later true notifications
        /// from the setting into no-ops.
        /// </summary>
        private void Initilize()
        {
            if (_isInitilize)
            {
                return;
            }
            _isInitilize = true;
            AnalyticTool.Start();
            // The version and device reports run from a clock created with the value 2 rather than
            // right away, after AnalyticTool.Start has been called.
            Singleton<ClockMachine>.Instance.CreateClock(2,() =>
            {
                AnalyticAPPVesion();
                AnalyticDeviceType();
            });
            // Every Register here has a matching Unregister in Exit with the same ID and handler.
            // A subscription added in one place needs the other as well, or the handler stays
            // attached after Exit.
            EventMachine.Register(CommonEventID.Event_Analytic,OnAnalytic);
            EventMachine.Register(CommonEventID.Event_AnalyticEventWithDict,OnAnalyticEventWithDict);
            EventMachine.Register(CommonEventID.Event_AnalyticEventBeginOrEnd,OnAnalyticEventBeginOrEnd);
            EventMachine.Register(CommonEventID.Event_UIView_Open,OnViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close,OnViewClose);
            EventMachine.Register(CommonEventID.Event_RobotTakePhoto,OnRobotTakePhoto);
            EventMachine.Register(CommonEventID.Event_RobotRecordVideo,OnRobotRecordVideo);
            EventMachine.Register(SPEventID.Event_RobotAutoFollowStateChange,OnAutoFollowStateChange);
            EventMachine.Register(CommonEventID.Event_RobotVoice,OnRobotVoice);
            EventMachine.Register(SPEventID.Event_UI2RobotCameraDigitalZoom,OnSingleCameraDigitalZoom);
            EventMachine.Register(Module.Battle.BattleEventID.EventID_UI2RobotCameraDigitalZoom,OnBattleCameraDigitalZoom);
            EventMachine.Register(SPEventID.Event_UI2RobotCustomSkill,OnCustomSkill);
            EventMachine.Register(Module.Battle.BattleEventID.EventID_EnterBattle,OnBattleBegin);
            EventMachine.Register(ChallengerEventID.StartChallengerMode,OnChallengerStateStart);
            EventMachine.Register(ChallengerEventID.EndChallengerMode,OnChallengerStateEnd);
            EventMachine.Register(Module.Battle.BattleTeamEventID.EventID_UI2JudgePlay, OnJudgePlayOrPause);
            EventMachine.Register(Module.Battle.BattleEventID.EventID_UI2EnterLobby,OnJudgeExit);
        }

        /// <summary>
        /// Reverses Initilize by ending AnalyticTool and removing the subscriptions. It runs only
        /// from OnDestroy; switching the setting off does not call it.
        /// </summary>
        private void Exit()
        {
            if (!_isInitilize)
            {
                return;
            }

            _isInitilize = false;
            
            AnalyticTool.End();
            
            EventMachine.Unregister(CommonEventID.Event_Analytic,OnAnalytic);
            EventMachine.Unregister(CommonEventID.Event_AnalyticEventWithDict,OnAnalyticEventWithDict);
            EventMachine.Unregister(CommonEventID.Event_AnalyticEventBeginOrEnd,OnAnalyticEventBeginOrEnd);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open,OnViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close,OnViewClose);
            EventMachine.Unregister(CommonEventID.Event_RobotTakePhoto,OnRobotTakePhoto);
            EventMachine.Unregister(CommonEventID.Event_RobotRecordVideo,OnRobotRecordVideo);
            EventMachine.Unregister(SPEventID.Event_RobotAutoFollowStateChange,OnAutoFollowStateChange);
            EventMachine.Unregister(CommonEventID.Event_RobotVoice,OnRobotVoice);
            EventMachine.Unregister(SPEventID.Event_UI2RobotCameraDigitalZoom,OnSingleCameraDigitalZoom);
            EventMachine.Unregister(Module.Battle.BattleEventID.EventID_UI2RobotCameraDigitalZoom,OnBattleCameraDigitalZoom);
            EventMachine.Unregister(SPEventID.Event_UI2RobotCustomSkill,OnCustomSkill);
            EventMachine.Unregister(Module.Battle.BattleEventID.EventID_EnterBattle,OnBattleBegin);
            EventMachine.Unregister(ChallengerEventID.StartChallengerMode,OnChallengerStateStart);
            EventMachine.Unregister(ChallengerEventID.EndChallengerMode,OnChallengerStateEnd);
            EventMachine.Unregister(Module.Battle.BattleTeamEventID.EventID_UI2JudgePlay, OnJudgePlayOrPause);
            EventMachine.Unregister(Module.Battle.BattleEventID.EventID_UI2EnterLobby,OnJudgeExit);
        }

        /// <summary>
        /// Sends rm_app_version only when the stored version is missing or differs from
        /// Application.version, and then stores the new value. rm_app_version_startup is sent on
        /// every call. Example: with "1.2" stored and "1.3" running, both events are sent and "1.3"
        /// is stored; the next launch on "1.3" sends only the startup event.
        /// </summary>
        private void AnalyticAPPVesion()
        {
            bool hasChangeVersion = false;
            if (BRIRERELPlayerPrefs.HasKey("rm_app_version"))
            {
                string version = BRIRERELPlayerPrefs.GetString("rm_app_version");
                hasChangeVersion = (version != Application.version);
            }
            else
            {
                hasChangeVersion = true;
            }
            
            if(hasChangeVersion)
            {
                BRIRERELPlayerPrefs.SetString("rm_app_version",Application.version);
                
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("version",Application.version);
                AnalyticTool.Event(APPEventID.rm_app_version.ToString(),dict);
            }
            
            Dictionary<string,string> dict1 = new Dictionary<string, string>();
            dict1.Add("version",Application.version);
            AnalyticTool.Event("rm_app_version_startup",dict1);
        }

        /// <summary>
        /// Reports platform and device model once. The stored key serves as a sent marker and is
        /// written before the event, so later launches skip the report whatever this launch's Event
        /// call does.
        /// </summary>
        private void AnalyticDeviceType()
        {
            if (BRIRERELPlayerPrefs.HasKey("rm_app_device_type"))
            {
                return;
            }
            
            BRIRERELPlayerPrefs.SetString("rm_app_device_type",SystemInfo.deviceModel);
            Dictionary<string,string> dict = new Dictionary<string, string>();
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    dict.Add("type","Android");
                    break;
                case RuntimePlatform.IPhonePlayer:
                    dict.Add("type","iOS");
                    break;
                case RuntimePlatform.OSXPlayer:
                    dict.Add("type","MacOS");
                    break;
                case RuntimePlatform.WindowsPlayer:
                    dict.Add("type","Windows");
                    break;
                // The four platforms above get fixed names; any other platform reports its
                // RuntimePlatform member name unchanged.
                default:
                    dict.Add("type",Application.platform.ToString());
                    break;
            }
            dict.Add("model",SystemInfo.deviceModel);
            AnalyticTool.Event(APPEventID.rm_app_device_type.ToString(),dict);
        }

        /// <summary>
        /// Setting listener. The value is cast to bool, so a non-bool value throws. Only true has
        /// an effect: false leaves analytics running if they have already started.
        /// </summary>
        private void OnEnableAnalytic(object value)
        {
            bool enable = (bool)value;
            if (enable)
            {
                Initilize();
            }
        }
        
        /// <summary>
        /// Dispatches generic requests by the event name in args[0], and the layout of the
        /// remaining args depends on that name. Names not matched here are dropped without sending
        /// anything. Wrong types or too few entries make the casts or the indexing throw.
        /// </summary>
        private void OnAnalytic(params object[] args)
        {
            string eventID = (string) args[0];
            if (eventID == "rm_app_enter_menu_time")
            {
                if (_IsFirstEnterMenu)
                {
                    return;
                }
                
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("label",SystemInfo.deviceModel);
                // args[1] is the begin flag: true opens the menu timing span and false closes it.
                bool begin = (bool) args[1];
                if (begin)
                {
                    AnalyticTool.EventBegin(APPEventID.rm_app_enter_menu_time.ToString(),dict);
                }
                else
                {
                    AnalyticTool.EventEnd(APPEventID.rm_app_enter_menu_time.ToString(),dict);
                    // Only the end call sets the flag, so a begin with no later end leaves this
                    // branch open for another begin.
                    _IsFirstEnterMenu = true;
                }
            }else if (eventID == "rm_app_function_stay_duration")
            {
                // args[1] is the feature label and args[2] the begin flag; labels not listed below
                // are ignored.
                string label = (string) args[1];
                if (label == "single_challenge_shoot")
                {
                    bool begin = (bool) args[2];
                    // For the two single-challenge labels, a begin also counts one
                    // rm_app_main_function_usage. The battle and lab labels below only time the
                    // span.
                    if (begin)
                    {
                        Dictionary<string,string> attributeDict = new Dictionary<string, string>();
                        attributeDict.Add("type","single_challenge_shoot");
                        AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),attributeDict);
                    }
                    
                    // Begin and end use the same "label" key and value, so the two calls describe
                    // the same feature span.
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","single_challenge_shoot");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                }
                else if(label == "single_challenge_race")
                {
                    bool begin = (bool) args[2];
                    if (begin)
                    {
                        Dictionary<string,string> attributeDict = new Dictionary<string, string>();
                        attributeDict.Add("type","single_challenge_race");
                        AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),attributeDict);
                    }
                    
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","single_challenge_race");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                }
                else if(label == "battle_race")
                {
                    bool begin = (bool) args[2];
                    
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","battle_race");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    
                }
                else if(label == "battle_arena")
                {
                    bool begin = (bool) args[2];
                    
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","battle_arena");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                }else if (label == "lab_myprograme")
                {
                    bool begin = (bool) args[2];
                    
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","lab_myprograme");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                }else if (label == "lab_road_to_mastery")
                {
                    bool begin = (bool) args[2];
                    
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("label","lab_road_to_mastery");
                    if (begin)
                    {
                        AnalyticTool.EventBegin(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                    else
                    {
                        AnalyticTool.EventEnd(BaseEventID.rm_app_function_stay_duration.ToString(),dict);
                    }
                }
            }else if (eventID == "rm_app_wifi_mode")
            {
                string mode = (string)args[1];
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("mode",mode);
                AnalyticTool.Event(BaseEventID.rm_app_wifi_mode.ToString(),dict);
            }
            else if (eventID == "rm_app_wifi_mode_duration")
            {
                // Here the flag comes first: args[1] is the begin flag and args[2] the mode. This
                // is the reverse of the function-duration requests above.
                bool begin =(bool) args[1];
                string mode = (string)args[2];
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("mode",mode);
                if (begin)
                {
                    AnalyticTool.EventBegin(BaseEventID.rm_app_wifi_mode_duration.ToString(),dict);
                }
                else
                {
                    AnalyticTool.EventEnd(BaseEventID.rm_app_wifi_mode_duration.ToString(),dict);
                }
            }
            else if (eventID == "rm_app_page")
            {
                string page = (string) args[1];
                // Only two page names are recognised; any other value in args[1] sends nothing.
                if (page == "academy_videocourses")
                {
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("type","academy_videocourses");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                }else if (page == "academy_programeguide")
                {
                    Dictionary<string,string> dict = new Dictionary<string, string>();
                    dict.Add("type","academy_programeguide");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                }
            }else if (eventID == "rm_app_battle_function_usage")
            {
                string usage = (string) args[1];

                Dictionary<string, string> dict = new Dictionary<string, string>();
                // The usage string from args[1] is forwarded as the type without being checked
                // against any list.
                dict.Add("type",usage);
                AnalyticTool.Event(BaseEventID.rm_app_battle_function_usage.ToString(),dict);
            }
        }
        
        /// <summary>
        /// Passes a caller-built event straight through: args[0] is the event name and args[1] the
        /// attribute dictionary, sent unchanged.
        /// </summary>
        private void OnAnalyticEventWithDict(params object[] args)
        {
            string eventString = (string)args[0];
            Dictionary<string,string> dict = (Dictionary<string,string>)args[1];
            AnalyticTool.Event(eventString,dict);
        }

        /// <summary>
        /// A begin takes only the name in args[1] and no attributes. An end takes the name in
        /// args[1] and a dictionary in args[2].
        /// </summary>
        private void OnAnalyticEventBeginOrEnd(params object[] args)
        {
            bool begin = (bool)args[0];
            if (begin)
            {
                AnalyticTool.EventBegin((string)args[1]);
            }
            else
            {
                string eventName = (string)args[1];
                Dictionary<string,string> dict = (Dictionary<string,string>)args[2];
                AnalyticTool.EventEnd(eventName,dict);
            }
        }

        /// <summary>
        /// Single player, battle and lab open a module stay span labelled by module. The account,
        /// setting, media library, support and bulletin pages each send one rm_app_page count with
        /// a type. Any other module type does nothing.
        /// </summary>
        private void OnViewOpen(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            ModuleType type = (ModuleType) args[0];
            switch (type)
            {
                case ModuleType.MT_SinglePlayer:
                    dict.Add("label","single");
                    AnalyticTool.EventBegin(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    mCurrModuleType = (ModuleType) args[0];
                    break;
                case ModuleType.MT_Battle:
                    dict.Add("label","battle");
                    AnalyticTool.EventBegin(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    mCurrModuleType = (ModuleType) args[0];
                    break;
                case ModuleType.MT_LAB:
                    dict.Add("label","lab");
                    AnalyticTool.EventBegin(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    mCurrModuleType = (ModuleType) args[0];
                    break;
                // Pages use the key "type" and a plain event, unlike the modules above, which use
                // "label" and a timed span.
                case ModuleType.MT_Account:
                    dict.Add("type","account");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                    break;
                case ModuleType.MT_Setting:
                    dict.Add("type","setting");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                    break;
                case ModuleType.MT_MediaLibrary:
                    dict.Add("type","medialibrary");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                    break;
                case ModuleType.MT_Support:
                    dict.Add("type","support");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                    break;
                case ModuleType.MT_Bulletin:
                    dict.Add("type","bulletin");
                    AnalyticTool.Event(BaseEventID.rm_app_page.ToString(),dict);
                    break;
            }
        }

        /// <summary>
        /// Closes only the three timed module spans, using the same labels OnViewOpen used. Closing
        /// a page sends nothing, because pages are counted, not timed.
        /// </summary>
        private void OnViewClose(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            ModuleType type = (ModuleType) args[0];
            switch (type)
            {
                case ModuleType.MT_SinglePlayer:
                    dict.Add("label","single");
                    AnalyticTool.EventEnd(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    break;
                case ModuleType.MT_Battle:
                    dict.Add("label","battle");
                    AnalyticTool.EventEnd(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    break;
                case ModuleType.MT_LAB:
                    dict.Add("label","lab");
                    AnalyticTool.EventEnd(BaseEventID.rm_app_module_stay_duration.ToString(),dict);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each photo command counts one main function usage; args are not read. OnRobotRecordVideo
        /// does the same for video.
        /// </summary>
        private void OnRobotTakePhoto(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","common_take_photo");
            AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),dict);
        }

        private void OnRobotRecordVideo(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","common_record_video");
            AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),dict);
        }

        /// <summary>
        /// Counts auto follow only when the new state is ARState.Running; every other state change,
        /// stopping included, is ignored.
        /// </summary>
        private void OnAutoFollowStateChange(params object[] args)
        {
            var state = (ARState) args[0];
            if (state != ARState.Running)
            {
                return;
            }
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","single_auto_follow");
            AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),dict);
        }

        /// <summary>
        /// When args[0] is true, one audio usage is counted and the single_audio_open span opens.
        /// When it is false, the span only closes. So each on/off pair yields one count and one
        /// timed span.
        /// </summary>
        private void OnRobotVoice(params object[] args)
        {
            var open = (bool) args[0];

            if (open)
            {
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("type","single_switch_audio");
                var eventType = BaseEventID.rm_app_main_function_usage;
                AnalyticTool.Event(eventType.ToString(),dict);
                
                Dictionary<string,string> dict1 = new Dictionary<string, string>();
                dict1.Add("label","single_audio_open");
                eventType = BaseEventID.rm_app_function_stay_duration;
                AnalyticTool.EventBegin(eventType.ToString(),dict1);
            }
            else
            {
                
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("label","single_audio_open");
                var eventType = BaseEventID.rm_app_function_stay_duration;
                AnalyticTool.EventEnd(eventType.ToString(),dict);
            }
        }

        /// <summary>
        /// Counts a zoom usage only when args[0] is exactly 400; every other value returns without
        /// an event.
        /// </summary>
        private void OnSingleCameraDigitalZoom(params object[] args)
        {
            var value = (int) args[0];
            if (value != 400)
            {
                return;
            }
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","single_zoom");
            AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),dict);
        }

        /// <summary>
        /// Follows the same rule as OnSingleCameraDigitalZoom, but for battle, and sends
        /// rm_app_battle_function_usage with the type battle_zoom.
        /// </summary>
        private void OnBattleCameraDigitalZoom(params object[] args)
        {
            var value = (int) args[0];
            if (value != 400)
            {
                return;
            }
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","battle_zoom");
            AnalyticTool.Event(BaseEventID.rm_app_battle_function_usage.ToString(),dict);
        }

        /// <summary>
        /// Only a false value in args[0] is recorded, under the single type start_or_pause; true
        /// values send nothing.
        /// </summary>
        private void OnJudgePlayOrPause(params object[] args)
        {
            bool play = (bool) args[0];
            if (!play)
            {
                Dictionary<string, string> dict = new Dictionary<string, string> {{"type", "start_or_pause"}};
                AnalyticTool.Event(BaseEventID.rm_app_battle_referee_control.ToString(),dict);
            }
        }

        /// <summary>
        /// Each lobby-entry event counts as one referee endgame action; args are not read.
        /// </summary>
        private void OnJudgeExit(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            dict.Add("type","endgame");
            AnalyticTool.Event(BaseEventID.rm_app_battle_referee_control.ToString(),dict);
        }

        /// <summary>
        /// The challenger start and end handlers only toggle the flag and send no event themselves.
        /// </summary>
        private void OnChallengerStateStart(params object[] args)
        {
            _EnterChallenger = true;
        }
        
        private void OnChallengerStateEnd(params object[] args)
        {
            _EnterChallenger = false;
        }
        
        private void OnCustomSkill(params object[] args)
        {
            Dictionary<string,string> dict = new Dictionary<string, string>();
            // Example: a custom skill used while _EnterChallenger is true sends
            // single_challenge_custom_skill; otherwise it sends single_custom_skill.
            dict.Add("type",_EnterChallenger?"single_challenge_custom_skill":"single_custom_skill");
            AnalyticTool.Event(BaseEventID.rm_app_main_function_usage.ToString(),dict);
        }

        private void OnRobotLauncher(params object[] args)
        {
            
        }

        /// <summary>
        /// Reads the local judge settings from DataPool and sends one rm_app_battle_start whose
        /// attributes depend on the mode. args[0] is the player count as an int. Modes other than
        /// arena, race and conquer send nothing and log nothing.
        /// </summary>
        private void OnBattleBegin(params object[] args)
        {
            var playerNum = (int) args[0];
            Dictionary<string, string> dict = new Dictionary<string, string>();
            LOGIC.Data judgeData = DataPool.FindChild("BattleData", "LocalJudgeData");
            if (judgeData != null)//数据同步需要时间，不一定有
            {
                var mode = judgeData.FindChild("Mode").GetValue<string>();
                if (mode == "arena")
                {
                    var typeStr = mode;
                    var numStr = playerNum.ToString();
                    var speedNewInt = judgeData.FindChild("SpeedLevel").GetValue<int>();
                    string speedStr = "";
                    // SpeedLevel 0 maps to slow and 1 to middle; every other value, negative ones
                    // included, maps to fast. The race and conquer branches repeat the same
                    // mapping.
                    if (speedNewInt == 0)
                    {
                        speedStr = "slow";
                    }else if (speedNewInt == 1)
                    {
                        speedStr = "middle";
                    }
                    else
                    {
                        speedStr = "fast";
                    }
                    int gunValue = judgeData.FindChild("WaterGunType").GetValue<int>();
                    // WaterGunType 0 reports bead; any nonzero value reports infrared.
                    string gunStr = gunValue == 0 ? "bead" : "infrared";
                    string timeStr = judgeData.FindChild("Time").GetValue<int>().ToString();
                    string hpStr = judgeData.FindChild("Armor").GetValue<int>().ToString();

                    dict.Add("type", typeStr);
                    dict.Add("player_num", numStr);
                    dict.Add("speed", speedStr);
                    dict.Add("gun_type", gunStr);
                    dict.Add("time", timeStr);
                    dict.Add("hp", hpStr);
                    AnalyticTool.Event(BaseEventID.rm_app_battle_start.ToString(), dict);
                }
                else if (mode == "race")
                {
                    var typeStr = mode;
                    var numStr = playerNum.ToString();
                    var speedNewInt = judgeData.FindChild("SpeedLevel").GetValue<int>();
                    string speedStr = "";
                    if (speedNewInt == 0)
                    {
                        speedStr = "slow";
                    }else if (speedNewInt == 1)
                    {
                        speedStr = "middle";
                    }
                    else
                    {
                        speedStr = "fast";
                    }
                    // Race attributes replace gun, time and hp with the checkpoint and lap counts.
                    string markerStr = judgeData.FindChild("CheckPointNum").GetValue<int>().ToString();
                    string lapStr = judgeData.FindChild("LAPNum").GetValue<int>().ToString();

                    dict.Add("type", typeStr);
                    dict.Add("player_num", numStr);
                    dict.Add("speed", speedStr);
                    dict.Add("marker_num", markerStr);
                    dict.Add("lap_num", lapStr);
                    AnalyticTool.Event(BaseEventID.rm_app_battle_start.ToString(), dict);
                }else if (mode == "conquer")
                {
                    var typeStr = mode;
                    var numStr = playerNum.ToString();
                    var speedNewInt = judgeData.FindChild("SpeedLevel").GetValue<int>();
                    string speedStr = "";
                    if (speedNewInt == 0)
                    {
                        speedStr = "slow";
                    }else if (speedNewInt == 1)
                    {
                        speedStr = "middle";
                    }
                    else
                    {
                        speedStr = "fast";
                    }
                    int gunValue = judgeData.FindChild("WaterGunType").GetValue<int>();
                    string gunStr = gunValue == 0 ? "bead" : "infrared";
                    string timeStr = judgeData.FindChild("Time").GetValue<int>().ToString();
                    string hpStr = judgeData.FindChild("Armor").GetValue<int>().ToString();
                    // Conquer sends the arena attributes plus revive, base count and referee
                    // attributes.
                    var reviveEnable = judgeData.FindChild("ReviveEnable").GetValue<bool>();
                    string reviveStr = reviveEnable?"active":"inactive";
                    int fenceValue = judgeData.FindChild("Stronghold").GetValue<int>();
                    int baseCount = 0;
                    // Counts the set bits in the low four bits of Stronghold. Example: 0x0B
                    // (binary 1011) gives 1+1+0+1 = 3. Bits above 0x08 are not counted.
                    baseCount += ((fenceValue & 0x01) == 0x00? 0:1);
                    baseCount += ((fenceValue & 0x02) == 0x00? 0:1);
                    baseCount += ((fenceValue & 0x04) == 0x00? 0:1);
                    baseCount += ((fenceValue & 0x08) == 0x00? 0:1);
                    string baseCountStr = baseCount.ToString();
                    // A local player TeamID of -1 is reported as has_referee "yes"; any other team
                    // ID is reported as "no".
                    var teamid = DataPool.FindChild("BattleData","LocalPlayerData","TeamID").GetValue<int>();
                    var hasReferee = teamid == -1?"yes":"no";
                    
                    dict.Add("type", typeStr);
                    dict.Add("player_num", numStr);
                    dict.Add("speed", speedStr);
                    dict.Add("gun_type", gunStr);
                    dict.Add("time", timeStr);
                    dict.Add("hp", hpStr);
                    dict.Add("revive_point",reviveStr);
                    dict.Add("base_num", baseCountStr);
                    dict.Add("has_referee", hasReferee);
                    AnalyticTool.Event(BaseEventID.rm_app_battle_start.ToString(), dict);
                }
            }
            else
            {
                // When the judge data has not arrived, the battle start is only logged and no
                // event is sent, so that battle has no start record.
                Debuger.Log("log_ver1.0", "OnBattleBegin LocalJudgeData is null");
            }
        }
    }
}
