/*
 * Shows the robot's live status (chassis mode, speed, gimbal pitch and yaw). While a block program
 * runs, it also shows the current values of the project's variables and lists. While enabled it
 * subscribes to controller keys and EventMachine events, and it removes those subscriptions on
 * disable. The scratch-state push drives the variable panel. The first non-idle state rebuilds one
 * cell per name from the current project's ArrayList and VariableList. Every push then passes its
 * variable and list infos to UpdateVariableValue, which matches them to those cells by name.
 * Disconnecting, or going back to the program list or guide menu, destroys the cells.
 */
using System;
using System.Collections.Generic;
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;
using Virtual;

namespace Module.LAB.View
{
    public class StatusPanel : MonoBehaviour
    {
        /// <summary>
        /// Simulated or real controller, chosen once in Awake from GlobeValue.IsSimulator.
        /// </summary>
        private IControl mController;

        private Text ModeText;
        private Text SpeedValueText;
        private Text PitchValueText;
        private Text YawValueText;

        private GameObject VariableCellSample;
        private GameObject ListCellSample;

        /// <summary>
        /// Set from the connection key. When it becomes false, the variable cells are cleared and
        /// the status labels are reset.
        /// </summary>
        private bool isRobotConnect;
        /// <summary>
        /// True from the first non-idle scratch state until an idle one arrives.
        /// UpdateVariableValue changes values only while it is set, and its change from false to
        /// true triggers InitVariablePanel.
        /// </summary>
        private bool isRuningBlock;

        /// <summary>
        /// Names cached from the current project's ArrayList and VariableList. In the pushed data,
        /// a variable's index counts the list names first.
        /// </summary>
        private List<string> variableListNamesList;
        private List<string> variableNamesList;

        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator?ConnectMode.UnReal:ConnectMode.Real);

            ModeText = transform.Find("Scroll View/Viewport/Content/ModeCell/ValueText").GetComponent<Text>();//模式信息
            SpeedValueText = transform.Find("Scroll View/Viewport/Content/SpeedCell/ValueText").GetComponent<Text>();//速度信息
            PitchValueText = transform.Find("Scroll View/Viewport/Content/PitchCell/ValueText").GetComponent<Text>();//pitch信息
            YawValueText = transform.Find("Scroll View/Viewport/Content/YawCell/ValueText").GetComponent<Text>();//yaw信息

            VariableCellSample = transform.Find("VariablePanel/Scroll View/Viewport/Content/VariableCell").gameObject;//变量
            // Both samples share the content parent that ClearVariableValue and the find-by-name
            // lookups work on.
            VariableCellSample.SetActive(false);
            ListCellSample = transform.Find("VariablePanel/Scroll View/Viewport/Content/ListCell").gameObject;//数组变量
            ListCellSample.SetActive(false);
        }

        private void Start()
        {
            foreach (var scrollRect in transform.GetComponentsInChildren<ScrollRect>(true))
            {
                // Halves the default scroll sensitivity on every ScrollRect below, including
                // inactive ones.
                scrollRect.scrollSensitivity = GlobeValue.DefaultScrollSensitivity * 0.5f;
            }
        }

        private void OnEnable()
        {
            EventMachine.Register(VirtualControlEvent.GoProgramListMenu, OnBackToListPanel);
            EventMachine.Register(VirtualControlEvent.GoGuideMenu, OnBackToListPanel);
            EventMachine.Register(VirtualControlEvent.RunBlock, OnRunBlock);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterChassisMode, OnRobomasterChassisMode, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterChassisSpeed, OnRobomasterChassisSpeed, this);
            mController.AddListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalAttitude, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);

            // Applies the current connection state once, because connection changes that happen
            // while the panel is disabled reach no listener.
            OnRobotIsConnect(mController.IsConnect());
        }

        private void OnDisable()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterChassisMode, OnRobomasterChassisMode, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterChassisSpeed, OnRobomasterChassisSpeed, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalAttitude, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);

            EventMachine.Unregister(VirtualControlEvent.GoProgramListMenu, OnBackToListPanel);
            EventMachine.Unregister(VirtualControlEvent.GoGuideMenu, OnBackToListPanel);
            EventMachine.Unregister(VirtualControlEvent.RunBlock, OnRunBlock);
        }

        private void OnRobomasterChassisMode(params object[] args)
        {
            BRIRERELChassisModeParamValue mode = (BRIRERELChassisModeParamValue) args[0];
            string modeString;
            // Unknown modes and the three FPV-like modes all show the FPV text; only unknown modes
            // log an error.
            switch (mode.current_mode)
            {
                case ChassisMode.MODE_CHASSIS_FREE:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_free");
                    break;
                case ChassisMode.MODE_CHASSIS_FOLLOW_GIMBAL:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_chassisfollowsgimbal");
                    break;
                case ChassisMode.MODE_GIMBAL_FOLLOW_CHASSIS:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_gimbalfollowschassis");
                    break;
                case ChassisMode.ANT_CHASSIS_FPV:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_fpv");
                    break;
                case ChassisMode.MODE_CHASSIS_FPV:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_fpv");
                    break;
                case ChassisMode.ANY:
                    modeString = Languages.GetTextByKey("lab_module_device_mode_fpv");
                    break;
                default:
                    Debug.LogError("StatusPanel----->unsuported chassis mode:" + mode);
                    modeString = Languages.GetTextByKey("lab_module_device_mode_fpv");
                    break;
            }
            ModeText.text = modeString;
        }

        private void OnRobomasterChassisSpeed(params object[] args)
        {
            float fXSpd = (float) args[0];
            float fYSpd = (float) args[1];
            float fWSpd = (float) args[2];

            // Speed is the length of the (x, y, w) vector times ten, truncated. For example, x
            // 0.3, y 0.4, w 0 gives 5, which is shown as 0.5 m/s.
            int speed = (int) (Math.Sqrt(fXSpd * fXSpd + fYSpd * fYSpd + fWSpd * fWSpd) * 10);

            OnUpdateRobotSpeed(speed);
        }

        private void OnGimbalAttitude(params object[] args)
        {
            float pitch = (float) args[0];
            // Yaw is read from the fourth argument, not the second.
            float yaw = (float) args[3];

            // Angles are scaled by ten and truncated toward zero, so 12.37 becomes 123 and is
            // shown as 12.3°.
            OnUpdateRobotPitchAndYawValue((int) (pitch * 10), (int) (yaw * 10));
        }

        private void OnRobomasterSystemAttitudeInfo(params object[] args)
        {
            // Reads a brace-wrapped "key:value,key:value" string of integers into a map, then
            // takes speed from key 24, pitch from key 22 and yaw from key 21, all in tenths.
            // Braces become spaces, which int.Parse accepts. A repeated key makes Add throw, and a
            // missing key makes the lookup throw.
            BRIRERELStringParamValue value = ((BRIRERELStringParamValue) args[0]);
            Dictionary<int, int> DataResult = new Dictionary<int, int>();
            string[] valueList = value.value.Replace('{', ' ').Replace('}', ' ').Split(',');
            for (int i = 0; i < valueList.Length; i++)
            {
                if (!string.IsNullOrEmpty(valueList[i]))
                {
                    string[] values = valueList[i].Split(':');
                    int k = int.Parse(values[0]);
                    int v = int.Parse(values[1]);
                    DataResult.Add(k, v);
                }
            }

            int speed = DataResult[24];
            OnUpdateRobotSpeed(speed);

            OnUpdateRobotPitchAndYawValue(DataResult[22], DataResult[21]);
        }

        /// <summary>
        /// Takes tenths of a metre per second. For a multiple of ten, ".0" is appended by hand so
        /// whole numbers still show one decimal: 10 gives "1.0 m/s" and 15 gives "1.5 m/s".
        /// </summary>
        private void OnUpdateRobotSpeed(int speed)
        {
            //保留一位小数
            if (speed % 10 == 0)
            {
                SpeedValueText.text = (speed * 0.1f) + ".0 m/s";
            }
            else
            {
                SpeedValueText.text = (speed * 0.1f).ToString("F1") + " m/s";
            }
        }

        /// <summary>
        /// Uses the same tenths rule for both angles. A negative value such as -15 has a nonzero
        /// remainder, so it goes through F1 and gives "-1.5°".
        /// </summary>
        private void OnUpdateRobotPitchAndYawValue(int pitch, int yaw)
        {
            //保留一位小数
            if (pitch % 10 == 0)
            {
                PitchValueText.text = (pitch * 0.1f) + ".0\u00B0";
            }
            else
            {
                PitchValueText.text = (pitch * 0.1f).ToString("F1") + "\u00B0";
            }

            if (yaw % 10 == 0)
            {
                YawValueText.text = (yaw * 0.1f) + ".0\u00B0";
            }
            else
            {
                YawValueText.text = (yaw * 0.1f).ToString("F1") + "\u00B0";
            }
        }

        /// <summary>
        /// Applies one state push to the cells built by InitVariablePanel. It does nothing without
        /// a current project, and it changes values only while a block is running.
        /// </summary>
        private void UpdateVariableValue(List<BRIRERELScratchListVariableInfo> variableListInfos,
            List<BRIRERELScratchVariableInfo> variableInfos)
        {
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject == null)
            {
                return;
            }

            if (variableListInfos != null)
            {
                // The key listIndex*10000+variableIndex sorts by list first, then by element, as
                // long as element indices stay below 10000. List 1 element 3 gives 10003, which
                // sorts before list 2 element 0 at 20000.
                variableListInfos.Sort(delegate(BRIRERELScratchListVariableInfo info1, BRIRERELScratchListVariableInfo info2)
                {
                    return (info1.listIndex * 10000 + info1.variableIndex).CompareTo(
                        info2.listIndex * 10000 + info2.variableIndex);
                });
            }

            if (variableInfos != null)
            {
                variableInfos.Sort(delegate(BRIRERELScratchVariableInfo info1, BRIRERELScratchVariableInfo info2)
                {
                    return info1.index.CompareTo(info2.index);
                });
            }

            variableListNamesList = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.ArrayList;
            variableNamesList = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.VariableList;

            if (isRuningBlock)
            {
                if (variableListNamesList != null && variableListNamesList.Count > 0 && variableListInfos != null)
                {
                    // Groups the sorted infos into one value list per listIndex. An entry with a
                    // negative variableIndex opens its group without adding a value, so an empty
                    // list still gets an entry.
                    Dictionary<int, List<float>> valuesDic = new Dictionary<int, List<float>>();
                    int index = -1;
                    for (int j = 0; j < variableListInfos.Count; j++)
                    {
                        BRIRERELScratchListVariableInfo info = variableListInfos[j];
                        // This check runs before the new-group check. Otherwise the first entry of
                        // a group, which that branch adds, would be added twice.
                        if (info.listIndex == index)
                        {
                            if (info.variableIndex >= 0)
                            {
                                valuesDic[info.listIndex].Add(info.value);
                            }
                        }

                        // Because the infos are sorted, each listIndex passes this test only once,
                        // so Add never meets a duplicate key.
                        if (info.listIndex > index)
                        {
                            index = info.listIndex;
                            valuesDic.Add(index, new List<float>());
                            if (info.variableIndex >= 0)
                            {
                                valuesDic[info.listIndex].Add(info.value);
                            }
                        }
                    }

                    for (int i = 0; i < variableListNamesList.Count; i++)
                    {
                        // A list with no pushed entry keeps its previous values.
                        if (valuesDic.ContainsKey(i))
                        {
                            string listName = variableListNamesList[i];
                            List<float> listValues = valuesDic[i];

                            // A name without a cell is logged and skipped. This happens when the
                            // name was not in the project when the panel was built, or when the
                            // cells were cleared since.
                            if (ListCellSample.transform.parent.Find(listName) == null)
                            {
                                Debuger.Log("log_ver1.0","StatusPanel:----->推送了初始时变量列表时的没有的数组变量上来,名字为:"+ listName + ",或者在清除之后又推送了变量上来");
                                continue;
                            }

                            ListCellSample.transform.parent.Find(listName).GetComponent<StatusListCell>()
                                .UpdateListValues(listName, listValues);
                        }
                    }
                }

                // Variable indices count the list names first, so the offset is the list count.
                // With 2 lists, index 3 maps to VariableList[1].
                int startIndex = 0;
                if (variableListNamesList != null)
                {
                    startIndex = variableListNamesList.Count;
                }

                if (variableNamesList != null && variableNamesList.Count > 0 && variableInfos != null)
                {
                    for (int i = 0; i < variableInfos.Count; i++)
                    {
                        // Indices that fall outside VariableList after the offset are logged and
                        // skipped.
                        if (variableInfos[i].index - startIndex >= variableNamesList.Count ||
                            variableInfos[i].index - startIndex < 0)
                        {
                            Debug.LogError("StatusPanel:----->数组越界，变量名数组长度为:" + variableNamesList.Count +
                                           "  当前访问的变量index为:" + variableInfos[i].index + " startIndex:" + startIndex);
                            continue;
                        }


                        // A variable without a cell gets one cloned from the sample. The cell is
                        // named by the full variable name and labelled without its first nine
                        // characters.
                        if (VariableCellSample.transform.parent.Find(
                                variableNamesList[variableInfos[i].index - startIndex]) == null)
                        {
                            GameObject cell = GameObject.Instantiate(VariableCellSample, VariableCellSample.transform.parent);
                            cell.name = variableNamesList[variableInfos[i].index - startIndex];
                            cell.transform.Find("Key").GetComponent<Text>().text =
                                variableNamesList[variableInfos[i].index - startIndex].Substring(9);
                            cell.SetActive(true);
                            cell.transform.SetParent(VariableCellSample.transform.parent);
                        }

                        //只保留六位小数
                        float value = float.Parse(variableInfos[i].value.ToString("F" + 6));
                        // The value is rounded to six decimals and printed in its shortest form,
                        // as in StatusListCell, so 2.5 shows as "2.5".
                        VariableCellSample.transform.parent
                            .Find(variableNamesList[variableInfos[i].index - startIndex])
                            .Find("Value").GetComponent<Text>().text = float.Parse(value.ToString()).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every child of the shared content from index 2 on, keeping the first two
        /// children. Unity's Destroy takes effect at the end of the frame, so those objects can
        /// still be found by name until then.
        /// </summary>
        private void ClearVariableValue()
        {
            for (int i = 2; i < VariableCellSample.transform.parent.childCount; i++)
            {
                Destroy(VariableCellSample.transform.parent.GetChild(i).gameObject);
            }
        }

        private void OnRobotIsConnect(params object[] args)
        {
            isRobotConnect = (bool) args[0];
            // On disconnect the panel resets to FPV mode, zero speed and zero angles.
            if (!isRobotConnect)
            {
                ClearVariableValue();
                ModeText.text = Languages.GetTextByKey("lab_module_device_mode_fpv");
                SpeedValueText.text = "0 m/s";
                PitchValueText.text = "0";
                YawValueText.text = "0";
            }
        }

        /// <summary>
        /// Only logs; the values are driven by the scratch-state push, not by this event.
        /// </summary>
        private void OnRunBlock(params object[] args)
        {
            Debuger.Log("log_ver1.0","statuspanel----->开始运行block");
        }

        private void OnIsScratchRunning(params object[] args)
        {
            // In this push, args[3] carries the variable infos and args[4] carries the list infos.
            BRIRERELScratchState state = ((BRIRERELScratchState) args[0]);
            if (state == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
            {
                isRuningBlock = false;
            }
            else
            {
                // Builds the cells only when the state changes from idle to running, so pushes
                // during one run update the same cells.
                if (!isRuningBlock)
                {
                    InitVariablePanel();
                }

                isRuningBlock = true;
            }
            
            List<BRIRERELScratchListVariableInfo> list = (List<BRIRERELScratchListVariableInfo>) args[4];
            List<BRIRERELScratchVariableInfo> varList = (List<BRIRERELScratchVariableInfo>) args[3];
            // Also runs for idle states, but isRuningBlock is then false, so no value changes.
            UpdateVariableValue(list, varList);
        }

        /// <summary>
        /// Rebuilds the cells from the current project: one collapsed list cell per ArrayList name
        /// with no values, and one variable cell per VariableList name showing 0. Without a project
        /// it logs and returns, leaving the panel empty.
        /// </summary>
        private void InitVariablePanel()
        {
            ClearVariableValue();
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject == null)
            {
                Debuger.Log("log_ver1.0","statusPanel----->:CurrentEditingProject为空");
                return;
            }

            variableListNamesList = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.ArrayList;
            variableNamesList = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.VariableList;

            if (variableListNamesList != null)
            {
                for (int i = 0; i < variableListNamesList.Count; i++)
                {
                    string listName = variableListNamesList[i];
                    List<float> listValues = new List<float>();

                    GameObject listCell = GameObject.Instantiate(ListCellSample, ListCellSample.transform.parent);
                    listCell.name = listName;
                    listCell.transform.SetParent(ListCellSample.transform.parent);
                    // A clone of the inactive sample starts out inactive, and its Awake, which
                    // finds its element sample, runs only when it is activated. That is why
                    // SetActive comes before UpdateListValues.
                    listCell.SetActive(true);
                    listCell.GetComponent<StatusListCell>().UpdateListValues(listName, listValues);
                }
            }

            if (variableNamesList != null)
            {
                for (int i = 0; i < variableNamesList.Count; i++)
                {
                    string variableName = variableNamesList[i];

                    GameObject variableCell =
                        GameObject.Instantiate(VariableCellSample, VariableCellSample.transform.parent);
                    variableCell.name = variableName;
                    // The label drops the first nine characters of the name; a shorter name makes
                    // Substring throw.
                    variableCell.transform.Find("Key").GetComponent<Text>().text = variableName.Substring(9);
                    variableCell.SetActive(true);
                    variableCell.transform.SetParent(VariableCellSample.transform.parent);

                    variableCell.transform.Find("Value").GetComponent<Text>().text = 0.ToString();
                }
            }
        }

        private void OnBackToListPanel(params object[] args)
        {
            // Leaving for the program list or the guide menu clears every variable cell.
            ClearVariableValue();
        }
    }
}
