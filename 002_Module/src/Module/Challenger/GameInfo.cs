/*
 * Each Challenger info card builds a mode key from its GameObject name and rebuilds a matching
 * node in the shared DataPool on Start. It also keeps the marker and launcher choices made in the
 * card's UI. When start is clicked, both values are written as "MarkerNumber" and "LauncherType"
 * children of that node, and then the StartGame event is sent with the mode plus "Game", so the
 * receiver can read them. If a controller is connected but the gimbal is not among its working
 * devices, a confirm prompt comes first and the game starts only on confirm. The guide panel opens
 * on request, and on its own the first time a card's animation ends, as tracked by a statistic
 * counter.
 */
using UnityEngine;
using LOGIC;
using UnityEngine.UI;
using Base.CONTROL;
using COMMON;
using BRIREREL;

namespace Module.Challenger
{
    public class GameInfo : MonoBehaviour
    {
        /// <summary>
        /// Start overwrites this field, so any value set in the Inspector is replaced.
        /// </summary>
        [SerializeField] string mode;

        private Data data;
        private int markerNumber = 0;  // 0为枪身挡片，1为车身挡片
        /// <summary>
        /// Set only through OnSetLauncherType; Start resets it to 0.
        /// </summary>
        private int launcherType = 0;

        private IControl mController;

        void Start()
        {
            // GlobeValue.IsSimulator selects the UnReal connect mode instead of Real.
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            // Substring(8) drops the first eight characters: a name of "GameInfoRace" gives
            // "ChallengerRace". A name shorter than eight characters throws
            // ArgumentOutOfRangeException.
            mode = "Challenger" + gameObject.name.Substring(8);
            // An existing node is deleted first, so each Start begins with a fresh node and no
            // child values left from before.
            if (DataPool.FindChild(mode) != null)
            {
                DataPool.DeleteChild(mode);
            }

            data = DataPool.CreateChildData(mode, mode);
            // Reads the selector right away, so markerNumber matches the shown choice even if the
            // user never changes it.
            OnSetMarkerNumber();
            OnSetLauncherType(0); //默认安装完整枪身
        }

        // 设置挡板
        public void OnSetMarkerNumber()
        {
            // Select is a string parsed as an int; a non-numeric value throws FormatException.
            markerNumber = int.Parse(transform.Find("Viewport/ExpendPanel/Panel/Marker/ButtonSelect").GetComponent<ButtonSelect>().Select);
        }

        // 设置发射器类型
        public void OnSetLauncherType(int type)
        {
            launcherType = type;
        }

        public void OnClickStart()
        {
            // The prompt appears only when a controller is connected and the gimbal is missing;
            // with no connection at all the game starts directly.
            if (mController.IsConnect() && !mController.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
            {
                InfoShow.ShowSelectPrompt(Languages.GetTextByKey("common_gun_not_connect_function_warning_popup_content"), () =>
                {
                    StartGame();
                }, ()=> { }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("common_module_not_connect_function_warning_popup_cancel"), Languages.GetTextByKey("common_module_not_connect_function_warning_popup_enter")); 
            }
            else
            {
                StartGame();
            }
        }

        private void StartGame()
        {
            // Find-or-create followed by an unconditional assignment, so a repeated start updates
            // the existing child instead of adding a duplicate.
            Data markerNumberNode = data.FindChild("MarkerNumber");
            if (markerNumberNode == null)
            {
                markerNumberNode = data.CreatChildData("MarkerNumber", markerNumber);
            }
            markerNumberNode.Value = markerNumber;

            Data launcherTypeNode = data.FindChild("LauncherType");
            if (launcherTypeNode == null)
            {
                launcherTypeNode = data.CreatChildData("LauncherType", launcherType);
            }
            launcherTypeNode.Value = launcherType;

            // For mode "ChallengerShoot" the event argument is "ChallengerShootGame".
            EventMachine.SendEvent(ChallengerEventID.StartGame, mode + "Game");
        }

        public void OnGameGuideButtonClick()
        {
            if (string.Equals(mode, "ChallengerShoot"))
            {
                // Climbs five parents to reach the object that holds "Panels"; if the hierarchy
                // depth changes, Find returns null and SetActive throws.
                transform.parent.parent.parent.parent.parent.Find("Panels/ShootGameGuidePanelNode/ShootGameGuide").gameObject.SetActive(true);
            }
            else if (string.Equals(mode, "ChallengerRace"))
            {
                transform.parent.parent.parent.parent.parent.Find("Panels/RaceGameGuidePanelNode/RaceGameGuide").gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("UnSupported mode name:" + name);
            }
         
        }

        public void OnInfoCardClickedAnimEnd()
        {
            if (string.Equals(mode, "ChallengerShoot"))
            {
                // The guide opens automatically only while this counter is 0; Count then raises
                // it, so it appears once.
                if (StatisticManager.GetStatisticValue(StatisticType.SingleChallengeShootGuide) == 0)
                {
                    OnGameGuideButtonClick();
                    StatisticManager.Count(StatisticType.SingleChallengeShootGuide);
                }
            }
            else if (string.Equals(mode, "ChallengerRace"))
            {
                if (StatisticManager.GetStatisticValue(StatisticType.SingleChallengeRaceGuide) == 0)
                {
                    OnGameGuideButtonClick();
                    StatisticManager.Count(StatisticType.SingleChallengeRaceGuide);
                }
            }
            else
            {
                Debug.LogError("UnSupported mode name:" + name);
            }


        }


    }
}
