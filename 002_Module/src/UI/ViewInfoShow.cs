using System;
using System.Collections.Generic;
using COMMON;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The prompt (ModuleType MT_InfoShow) that InfoShow fills through Event_UIView_InfoShow:
    /// "Title", "Content", and "ButtonConfirm" / "ButtonCancel" with their "Text". A Normal prompt
    /// has the confirm button only; a MultiSelect prompt lists its entries as toggles
    /// "Scroll View/Viewport/Content/Item0".. made from the inactive template "Item" there, and
    /// confirm hands the chosen index on. Either button closes the prompt before its action runs,
    /// so an action may show the next prompt; then the first prompt that waited opens.
    /// </summary>
    public class ViewInfoShow : UIView
    {
        private PromptType mType;
        private Action mConfirmAction;
        private Action mCancelAction;
        private Action<int> mSelectAction;
        private int mSelected;
        private bool mIsSelecting;
        private readonly List<Toggle> mItems = new List<Toggle>();

        private void Awake()
        {
            EventMachine.Register(CommonEventID.Event_UIView_InfoShow, OnInfoShow);
            transform.Find("ButtonConfirm").GetComponent<Button>().onClick.AddListener(OnConfirmButtonClick);
            transform.Find("ButtonCancel").GetComponent<Button>().onClick.AddListener(OnCancelButtonClick);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_InfoShow, OnInfoShow);
        }

        /// <summary>
        /// args: PromptType, title, content, confirm action, cancel action, confirm text, cancel
        /// text, entries (List of string), selected index, select action (Action of int). An empty
        /// title hides the title; an empty button text gives the common one.
        /// </summary>
        private void OnInfoShow(params object[] args)
        {
            mType = (PromptType)args[0];
            string title = (string)args[1];
            mConfirmAction = (Action)args[3];
            mCancelAction = (Action)args[4];
            string confirmText = (string)args[5];
            string cancelText = (string)args[6];
            mSelectAction = (Action<int>)args[9];

            transform.Find("Title").gameObject.SetActive(!string.IsNullOrEmpty(title));
            transform.Find("Title").GetComponent<Text>().text = title;
            transform.Find("Content").GetComponent<Text>().text = (string)args[2];
            transform.Find("ButtonConfirm/Text").GetComponent<Text>().text =
                string.IsNullOrEmpty(confirmText) ? Languages.GetTextByKey("common_confirm") : confirmText;
            transform.Find("ButtonCancel/Text").GetComponent<Text>().text =
                string.IsNullOrEmpty(cancelText) ? Languages.GetTextByKey("common_cancel") : cancelText;
            transform.Find("ButtonCancel").gameObject.SetActive(mType != PromptType.Normal);
            ShowItems(mType == PromptType.MultiSelect ? (List<string>)args[7] : new List<string>(), (int)args[8]);
        }

        private void ShowItems(List<string> entries, int selected)
        {
            foreach (Toggle item in mItems)
            {
                Destroy(item.gameObject);
            }
            mItems.Clear();
            mSelected = selected;

            Transform list = transform.Find("Scroll View");
            list.gameObject.SetActive(entries.Count > 0);
            Transform content = list.Find("Viewport/Content");
            GameObject template = content.Find("Item").gameObject;
            template.SetActive(false);
            mIsSelecting = true;
            for (int index = 0; index < entries.Count; index++)
            {
                GameObject item = Instantiate(template, content);
                item.name = "Item" + index;
                item.SetActive(true);
                item.transform.Find("Label").GetComponent<Text>().text = entries[index];
                Toggle toggle = item.GetComponent<Toggle>();
                toggle.isOn = index == selected;
                int itemIndex = index;
                toggle.onValueChanged.AddListener(isOn => OnItemToggle(itemIndex, isOn));
                mItems.Add(toggle);
            }
            mIsSelecting = false;
        }

        /// <summary>
        /// One entry is on at a time: turning one on turns the others off; the chosen one cannot
        /// be turned off.
        /// </summary>
        private void OnItemToggle(int index, bool isOn)
        {
            if (mIsSelecting)
            {
                return;
            }
            mIsSelecting = true;
            if (isOn)
            {
                mSelected = index;
            }
            for (int other = 0; other < mItems.Count; other++)
            {
                mItems[other].isOn = other == mSelected;
            }
            mIsSelecting = false;
        }

        private void OnConfirmButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_InfoShow);
            if (mType == PromptType.MultiSelect)
            {
                if (mSelectAction != null && mSelected >= 0)
                {
                    mSelectAction(mSelected);
                }
            }
            else if (mConfirmAction != null)
            {
                mConfirmAction();
            }
            InfoShow.ShowWaitingPrompt();
        }

        private void OnCancelButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_InfoShow);
            if (mCancelAction != null)
            {
                mCancelAction();
            }
            InfoShow.ShowWaitingPrompt();
        }
    }
}
