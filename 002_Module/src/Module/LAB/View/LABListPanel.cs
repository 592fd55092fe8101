/*
 * Shows saved block projects and Python projects as two lists of buttons cloned from a hidden
 * template in each list. A top switch chooses which list is visible and sets the shared current
 * code page type. Start builds both lists once from the lab manager. Later refreshes reuse the
 * existing buttons and show, hide or clone as needed, so a list's button count only grows. The
 * edit button on a row stores its project in EditingProject, which the rename and delete alerts
 * then act on before refreshing. A DSP path event refreshes the matching list, switches to it if
 * needed, scrolls it to the top and flashes its first button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using DG.Tweening;
using Module.LAB.Virtual;
using Base.TOOL;

namespace Module.LAB.View
{
    public class LABListPanel : MonoBehaviour
    {
        private Button blockSampleBtn;
        private Button pyCodeSampleBtn;

        private GameObject editPanel;
        private GameObject deleteAlert;
        private GameObject renameAlert;

        /// <summary>
        /// Button i shows project i of the matching project list. Buttons past the project count
        /// are hidden, not destroyed.
        /// </summary>
        List<Button> BlockButtons;
        List<Button> PyCodeButtons;

        /// <summary>
        /// Set by a row's edit button and read by the rename and delete handlers. It stays set
        /// after those handlers finish.
        /// </summary>
        BRIRERELScratchProject EditingProject;

        void Awake()
        {
            // InitUI runs in Awake so the template buttons are found and hidden before CreateLists
            // clones them in Start.
            InitUI();
        }

        // Start is called before the first frame update
        void Start()
        {
            CreateLists();
            // These are registered in Start, not OnEnable, so they also fire while the panel is
            // inactive. OnGetDSPPath checks activeInHierarchy itself.
            EventMachine.Register(LABEventID.Event_UpdateScratch, OnUpdateSkillUI);
            EventMachine.Register(DspReceiverEvent.GetDspPath, OnGetDSPPath);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(LABEventID.Event_UpdateScratch, OnUpdateSkillUI);
            EventMachine.Unregister(DspReceiverEvent.GetDspPath, OnGetDSPPath);
        }

        private void InitUI()
        {
            blockSampleBtn = transform.Find("BlockListPanel/BlockScrollView/Viewport/Content/ButtonSample").GetComponent<Button>();
            pyCodeSampleBtn = transform.Find("PyCodeListPanel/PyCodeScrollView/Viewport/Content/ButtonSample").GetComponent<Button>();
            // The templates stay hidden; each clone is switched on explicitly after it is filled.
            blockSampleBtn.gameObject.SetActive(false);
            pyCodeSampleBtn.gameObject.SetActive(false);
            editPanel = transform.Find("Alerts/EditPanel").gameObject;
            deleteAlert = transform.Find("Alerts/DeleteAlert").gameObject;
            renameAlert = transform.Find("Alerts/RenameAlert").gameObject;

            //编程模式Toggle初始化
            transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().SetIsOnImmediately(true);

            // On first show the block list is visible, matching the switch being on.
            transform.Find("BlockListPanel").gameObject.SetActive(true);
            transform.Find("PyCodeListPanel").gameObject.SetActive(false);

            // Existing listeners are cleared first, so the lambda below is the switch's only
            // handler.
            transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().onToggle.RemoveAllListeners();
            transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().onToggle.AddListener((arg0) =>
            {
                transform.Find("BlockListPanel").gameObject.SetActive(arg0);
                transform.Find("PyCodeListPanel").gameObject.SetActive(!arg0);
                // Switch on means the block list and BLOCK_SCRATCH; off means the Python list and
                // PYTHON_CODE. OnUpdateSkillUI reads that page type later.
                if (arg0)
                {
                    U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType = DspCodeType.BLOCK_SCRATCH;
                }
                else
                {
                    U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType = DspCodeType.PYTHON_CODE;
                }
            });


            // The share entry in the edit panel is always hidden.
            editPanel.transform.Find("Content/Share").gameObject.SetActive(false);
        }

        private void OnEditButtonClick(BRIRERELScratchProject project)
        {
            editPanel.SetActive(true);
            EditingProject = project;

        }

        public void OnSkillButtonClick()
        {
        }

        public void OnRenameButtonClick()
        {
            editPanel.SetActive(false);
            renameAlert.SetActive(true);
            // The field is filled with the current title. The validator set below limits what is
            // typed afterwards.
            InputField inputField = renameAlert.transform.Find("Content/Name").GetComponent<InputField>();
            inputField.ActivateInputField();
            inputField.text = EditingProject.Title;
            inputField.onValidateInput = OnValidateNameInput;
        }

        public void OnReNameSkill(bool confirm)
        {
            if (confirm)
            {
                // Reads the InputField value, not the displayed Text child. An empty name closes
                // nothing and keeps the alert open.
                String newSkillName = renameAlert.transform.Find("Content/Name").GetComponent<InputField>().text;
                if (String.IsNullOrEmpty(newSkillName))
                    return;
                renameAlert.gameObject.SetActive(false);
                if (EditingProject != null)
                {
                    //修改EditingProject文件
                    Singleton<BRIRERELLabManager>.Instance.DeleteProjectFile(EditingProject);
                    EditingProject.Title = newSkillName;
                    Singleton<BRIRERELLabManager>.Instance.SaveProject(EditingProject);

                    //js中的projects变量在此方法执行时还未销毁，所以用此方法判断projects中是否还存在
                    if (Singleton<BRIRERELLabManager>.Instance.ScratchProjects.IndexOf(EditingProject) == -1)
                    {
                        return;
                    }
                    // An index of -1 triggers a full refresh of the list on the current page.
                    OnUpdateSkillUI(new object[] { -1 });
                }
            }
            else
            {
                renameAlert.SetActive(false);
            }
        }

        public void OnShareSkillButtonClick()
        {

        }

        private char OnValidateNameInput(string text, int charIndex, char addedChar)
        {
            // Weighs the text as if the character were appended: a character of 1 or 2 UTF-8 bytes
            // counts 1, and one of 3 bytes, or a surrogate pair of 4, counts 2. For example, "ab中"
            // has 5 bytes and 3 chars, so (5-3)/2 = 1 and 5-3 = 2, for a weight of 2*1+2 = 4.
            string str = text + addedChar;
            int allBTypes = global::System.Text.Encoding.UTF8.GetBytes(str).Length;
            int tThreeOrSixBTypes = (allBTypes - str.Length) / 2; //计算三字节及六字节分别有多少个
            int fThreeBTypes = allBTypes - tThreeOrSixBTypes * 3;  //计算四字节及一字节有多少个
            // Above a weight of 20 (for example 21 ASCII letters, or 11 CJK characters) the
            // function returns '\0', and InputField then drops the typed character.
            if ((2 * tThreeOrSixBTypes + fThreeBTypes) > 20)
            {
                return '\0';
            }
            else
            {
                return addedChar;
            }
        }

        public void OnDeleteButtonClick()
        {
            editPanel.SetActive(false);
            deleteAlert.SetActive(true);
        }

        public void OnDeleteSkill(bool delete)
        {
            // The alert closes whichever way the user chose.
            deleteAlert.SetActive(false);
            if (delete)
            {
                if (EditingProject != null)
                {
                    String Sign = EditingProject.Sign;
                    // The delete event is sent with the GuidNum and Sign read before the manager
                    // removes the project.
                    EventMachine.SendEvent(LABEventID.Event_DeleteScratch, EditingProject.GuidNum, Sign);
                    Singleton<BRIRERELLabManager>.Instance.DeleteProject(EditingProject);
                    OnUpdateSkillUI(new object[] { -1 });
                }
            }

        }

        public void OnBackgroundClick()
        {
            editPanel.SetActive(false);
            renameAlert.SetActive(false);
            deleteAlert.SetActive(false);
        }

        public void OnNewProjectButtonClick()
        {
            // A null current project makes the editor opened by Event_OpenBlock start a new
            // project.
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = null;
            EventMachine.SendEvent(LABEventID.Event_OpenBlock);
        }

        private void OnUpdateSkillUI(params global::System.Object[] args)
        {
            // args[0] is the row index to refresh; -1 or any out-of-range value rebuilds the whole
            // list. The optional args[1], when true, rebuilds both lists whatever the current
            // page.
            int updateIndex = (int)args[0];
            bool updateAllList = false;
            if (args.Length > 1)
            {
                updateAllList = (bool)args[1];
            }

            if (updateAllList)
            {
                UpdateSkillUIScratch(-1);
                UpdateSkillUIPython(-1);
            }
            else
            {
                // Without args[1], only the list of the current code page is refreshed.
                if (U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType == DspCodeType.BLOCK_SCRATCH)
                {
                    UpdateSkillUIScratch(updateIndex);
                }
                else if (U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType == DspCodeType.PYTHON_CODE)
                {
                    UpdateSkillUIPython(updateIndex);
                }
            }

        }

        private void UpdateSkillUIScratch(int updateIndex)
        {
            List<BRIRERELScratchProject> scratchprojects = Singleton<BRIRERELLabManager>.Instance.BlockProjects;
            // Only one button is updated, and only when the index is valid for both the buttons
            // and the projects.
            if (updateIndex >= 0 && updateIndex < BlockButtons.Count && updateIndex < scratchprojects.Count)
            {
                UpdateButtonWithProject(BlockButtons[updateIndex], scratchprojects[updateIndex]);
                return;
            }

            // With more buttons than projects, the surplus buttons are hidden. For example, with 5
            // buttons and 2 projects, buttons 0 and 1 are refilled and 2 to 4 are hidden.
            if (BlockButtons.Count > scratchprojects.Count)
            {
                for (int i = 0; i < BlockButtons.Count; i++)
                {
                    Button currentButton = BlockButtons[i];
                    if (i < scratchprojects.Count)
                    {
                        BRIRERELScratchProject scratchproject = scratchprojects[i];
                        UpdateButtonWithProject(currentButton, scratchproject);
                        currentButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        currentButton.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Otherwise existing buttons are refilled, and clones are added for the rest. For
                // example, with 3 buttons and 5 projects, buttons 0 to 2 are updated and two
                // clones are appended, so the list holds 5 buttons.
                for (var i = 0; i < scratchprojects.Count; i++)
                {
                    BRIRERELScratchProject scratchproject = scratchprojects[i];
                    if (i < BlockButtons.Count)
                    {
                        Button currentButton = BlockButtons[i];
                        UpdateButtonWithProject(currentButton, scratchproject);
                        currentButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject newBtn = GameObject.Instantiate(blockSampleBtn.gameObject, blockSampleBtn.transform.parent);
                        Button button = newBtn.GetComponent<Button>();
                        UpdateButtonWithProject(button, scratchproject);
                        newBtn.SetActive(true);
                        BlockButtons.Add(button);
                    }
                }
            }
        }

        private void UpdateSkillUIPython(int updateIndex)
        {
            // Works the same way as UpdateSkillUIScratch, using the Python projects, the Python
            // buttons and the Python template.
            List<BRIRERELScratchProject> pythonprojects = Singleton<BRIRERELLabManager>.Instance.PythonProjects;
            if (updateIndex >= 0 && updateIndex < PyCodeButtons.Count && updateIndex < pythonprojects.Count)
            {
                UpdateButtonWithProject(PyCodeButtons[updateIndex], pythonprojects[updateIndex]);
                return;
            }

            if (PyCodeButtons.Count > pythonprojects.Count)
            {
                for (int i = 0; i < PyCodeButtons.Count; i++)
                {
                    Button currentButton = PyCodeButtons[i];
                    if (i < pythonprojects.Count)
                    {
                        BRIRERELScratchProject pythonproject = pythonprojects[i];
                        UpdateButtonWithProject(currentButton, pythonproject);
                        currentButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        currentButton.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (var i = 0; i < pythonprojects.Count; i++)
                {
                    BRIRERELScratchProject pythonproject = pythonprojects[i];
                    if (i < PyCodeButtons.Count)
                    {
                        Button currentButton = PyCodeButtons[i];
                        UpdateButtonWithProject(currentButton, pythonproject);
                        currentButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject newBtn = GameObject.Instantiate(pyCodeSampleBtn.gameObject, pyCodeSampleBtn.transform.parent);
                        Button button = newBtn.GetComponent<Button>();
                        UpdateButtonWithProject(button, pythonproject);
                        newBtn.SetActive(true);
                        PyCodeButtons.Add(button);
                    }
                }
            }
        }

        private void CreateLists()
        {
            // Both button lists are created fresh here. Refreshes depend on them existing, so this
            // must run before any update event is handled.
            BlockButtons = new List<Button>();
            foreach (var project in Singleton<BRIRERELLabManager>.Instance.BlockProjects)
            {
                GameObject newBtn = GameObject.Instantiate(blockSampleBtn.gameObject, blockSampleBtn.transform.parent);
                Button button = newBtn.GetComponent<Button>();
                UpdateButtonWithProject(button, project);
                newBtn.SetActive(true);
                BlockButtons.Add(button);
            }

            PyCodeButtons = new List<Button>();
            foreach (var pyProject in Singleton<BRIRERELLabManager>.Instance.PythonProjects)
            {
                GameObject newBtn = GameObject.Instantiate(pyCodeSampleBtn.gameObject, pyCodeSampleBtn.transform.parent);
                Button button = newBtn.GetComponent<Button>();
                UpdateButtonWithProject(button, pyProject);
                newBtn.SetActive(true);
                PyCodeButtons.Add(button);
            }
            Debuger.Log("log_ver1.0", $"lab:----->BlockProjects Count:{Singleton<BRIRERELLabManager>.Instance.BlockProjects.Count}");
            Debuger.Log("log_ver1.0", $"lab:----->PythonProjects Count:{Singleton<BRIRERELLabManager>.Instance.PythonProjects.Count}");
        }

        private void UpdateButtonWithProject(Button button, BRIRERELScratchProject project)
        {
            button.transform.Find("Background/Title").GetComponent<Text>().text = project.Title;
            button.transform.Find("Background/Time").GetComponent<Text>().text = project.CreatDate;
            // The upload label is always set to the same fixed text.
            button.transform.Find("Background/Upload").GetComponent<Text>().text = "未上传";
            Text projectType = button.transform.Find("Background/Type").GetComponent<Text>();

            bool isSkillProject = false;
            // A project is marked as a skill when any SkillProjects value has the same GuidNum.
            // This is a linear scan for each button.
            foreach (var item in Singleton<BRIRERELLabManager>.Instance.SkillProjects.Values)
            {
                if (item.GuidNum == project.GuidNum)
                {
                    isSkillProject = true;
                    break;
                }
            }

            if (isSkillProject)
                projectType.text = "技能";
            else
                projectType.text = "";


            // Buttons are reused across refreshes. Clearing the listeners stops a click from also
            // opening or editing the project the button showed before.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = project;
                EventMachine.SendEvent(LABEventID.Event_OpenBlock);
            });

            Button editButton = button.transform.Find("Background/EditBtn").GetComponent<Button>();
            editButton.onClick.RemoveAllListeners();
            editButton.onClick.AddListener(() =>
            {
                OnEditButtonClick(project);
            });
        }

        private void OnGetDSPPath(params global::System.Object[] args)
        {
            // The project's CodeType chooses which list is refreshed and highlighted.
            BRIRERELScratchProject project = args[0] as BRIRERELScratchProject;
            Button newButton;
            Color oldColor;
            if (project.CodeType == DspCodeType.BLOCK_SCRATCH)
            {
                // A full refresh runs first, so button 0 shows BlockProjects[0] before it is
                // flashed.
                UpdateSkillUIScratch(-1);
                newButton = BlockButtons[0];
                oldColor = blockSampleBtn.transform.Find("Background").GetComponent<Image>().color;

                // Switching and scrolling happen only while the panel is visible in the hierarchy.
                // The refresh and the flash happen either way.
                if (transform.gameObject.activeInHierarchy)
                {
                    if (U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType == DspCodeType.PYTHON_CODE)
                    {
                        // The current page is Python, so the switch is flipped to show blocks.
                        bool oldStatus = transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().isOn;
                        transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().isOn = !oldStatus;
                    }
                    Vector3 p = transform.Find("BlockListPanel/BlockScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition;
                    // Setting the content's anchored y to 0 scrolls the list back to the top.
                    p.y = 0;
                    transform.Find("BlockListPanel/BlockScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = p;
                }

            }
            else
            {
                UpdateSkillUIPython(-1);
                // Same as the block branch, for the Python list.
                newButton = PyCodeButtons[0];
                oldColor = pyCodeSampleBtn.transform.Find("Background").GetComponent<Image>().color;

                if (transform.gameObject.activeInHierarchy)
                {
                    if (U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType == DspCodeType.BLOCK_SCRATCH)
                    {
                        bool oldStatus = transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().isOn;
                        transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().isOn = !oldStatus;
                    }
                    Vector3 p = transform.Find("PyCodeListPanel/PyCodeScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition;
                    p.y = 0;
                    transform.Find("PyCodeListPanel/PyCodeScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = p;
                }
            }

            //eidt icon hight
            Color.RGBToHSV(oldColor, out float H, out float S, out float V);
            // The flash color keeps the template's hue and saturation and doubles its brightness.
            // For example, V 0.4 becomes 0.8. The image tweens to that color over 1 s and then
            // back over 0.8 s.
            Color newColor = Color.HSVToRGB(H, S, V * 2f);
            // Any running tween on this image is killed first, so overlapping events don't leave
            // two color tweens competing.
            newButton.transform.Find("Background").GetComponent<Image>().DOKill();
            newButton.transform.Find("Background").GetComponent<Image>().DOColor(newColor, 1f).OnComplete(() =>
            {
                newButton.transform.Find("Background").GetComponent<Image>().DOColor(oldColor, 0.8f);
            });
        }

        public void OnBackToEntrancePanelButtonClick()
        {
            // Both lists are scrolled back to the top, and the switch, the visible list and the
            // page type go back to blocks before the parent is hidden.
            transform.Find("BlockListPanel/BlockScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            transform.Find("PyCodeListPanel/PyCodeScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            transform.Find("TopBar/SwitchButton").GetComponent<ButtonSwitch>().SetIsOnImmediately(true);


            transform.Find("BlockListPanel").gameObject.SetActive(true);
            transform.Find("PyCodeListPanel").gameObject.SetActive(false);
            U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType = DspCodeType.BLOCK_SCRATCH;

            transform.parent.gameObject.SetActive(false);
        }
    }
}
