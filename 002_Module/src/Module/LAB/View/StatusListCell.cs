/*
 * Shows one list variable as a collapsible row: a header with the list's name, its length and an
 * arrow, and under it a panel with one cloned cell per element. UpdateListValues fills the header
 * and the element cells, reuses clones named by their index and hides extra ones, then resizes the
 * row if it is expanded. OnArrowImageButtonClick flips isExpand and tweens the panel's fade, its
 * vertical scale and the row height. When the tween ends, the parent ContentSizeFitter is laid out
 * again. Awake must run before UpdateListValues, because Awake finds the element sample and loads
 * the arrow sprites.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UI;
using COMMON;
namespace Module.LAB.View
{
    public class StatusListCell : MonoBehaviour
    {
        /// <summary>
        /// Hidden template for element cells. Its parent holds the sample and every clone, and each
        /// clone is found by its index used as its name.
        /// </summary>
        private GameObject VarListCellSample;

        public string ListName;

        public List<float> ListValues;

        /// <summary>
        /// Tracks whether the list panel is open. The arrow click toggles it and UpdateListPanel
        /// reads it.
        /// </summary>
        private bool isExpand = false;

        private Sprite UpArrowSprite, DownArrowSprite;

        private void Awake()
        {
            VarListCellSample = transform.Find("ListPanel/VarListCellSample").gameObject;
            VarListCellSample.SetActive(false);

            UpArrowSprite = Resources.Load<Sprite>("UIs/ic-lab-arrow-up");
            DownArrowSprite = Resources.Load<Sprite>("UIs/ic-lab-arrow-down");
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void OnArrowImageButtonClick()
        {
            // The flag flips even when the list is empty; in that case only the arrow sprite
            // changes.
            if (isExpand == false)
            {
                PlayListPanelAnim(true);
                isExpand = true;
            }
            else
            {
                PlayListPanelAnim(false);
                isExpand = false;
            }
        }

        private void PlayListPanelAnim(bool expand)
        {
            // Elements are laid out two per row, so the row count rounds up: 5 values give 3 rows.
            int lines = (int)Math.Ceiling(ListValues.Count / 2.0f);
            if (expand == true)
            {
                if (lines > 0) //展开就是原来的高
                {
                    transform.Find("ListPanel").GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetEase(Ease.OutQuad);
                    // Scale is reset to zero height before the tween, so the panel always grows
                    // from collapsed whatever its current scale.
                    transform.Find("ListPanel").GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
                    transform.Find("ListPanel").GetComponent<RectTransform>().DOScaleY(1, 0.2f).SetEase(Ease.OutQuad);
                    // Open height is 72 plus 48 per row, so 3 rows give 216. The parent fitter is
                    // laid out only after the size tween ends, so the surrounding list follows the
                    // final height.
                    GetComponent<RectTransform>().DOSizeDelta(new Vector2(700, 72 + lines * 48), 0.2f).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
                    });
                }
                transform.Find("ArrowImage").GetComponent<Image>().sprite = UpArrowSprite;
            }
            else
            {
                if (lines > 0) //关闭后只剩下第一行内容
                {
                    transform.Find("ListPanel").GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutQuad);
                    transform.Find("ListPanel").GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    transform.Find("ListPanel").GetComponent<RectTransform>().DOScaleY(0, 0.2f).SetEase(Ease.OutQuad);
                    // Closed height is 60, which leaves only the header visible.
                    GetComponent<RectTransform>().DOSizeDelta(new Vector2(700, 60), 0.2f).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
                    });
                }
                transform.Find("ArrowImage").GetComponent<Image>().sprite = DownArrowSprite;
            }
        }

        /// <summary>
        /// Sets the expanded size and alpha at once, with no tween, after new values arrive. A
        /// collapsed row is left unchanged.
        /// </summary>
        private void UpdateListPanel()
        {
            if (isExpand)
            {
                int lines = (int)Math.Ceiling(ListValues.Count / 2.0f);
                if (lines > 0) //展开就是原来的高
                {
                    GetComponent<RectTransform>().sizeDelta = new Vector2(700, 72 + lines * 48);
                    transform.Find("ListPanel").GetComponent<CanvasGroup>().alpha = 1;
                }
                else
                {
                    // If the row is expanded but its list is now empty, it drops to the closed
                    // height and the panel is hidden.
                    GetComponent<RectTransform>().sizeDelta = new Vector2(700, 60);
                    transform.Find("ListPanel").GetComponent<CanvasGroup>().alpha = 0;
                }
                transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            }
        }

        public void UpdateListValues(string listName, List<float> listValues)
        {
            ListName = listName;
            ListValues = listValues;
            
            // Drops the first five characters of the name. A name shorter than five characters
            // makes Substring throw.
            transform.Find("Key").GetComponent<Text>().text = listName.Substring(5);
            transform.Find("LengthText").GetComponent<Text>().text = Languages.GetTextByKey("lab_varlist_length") + ":" + listValues.Count;

            for (int i = 0; i < listValues.Count; i++)
            {
                // Clone i is looked up by the name i, so clones made by earlier calls are reused
                // and not duplicated. Hidden clones are shown again below.
                if (VarListCellSample.transform.parent.Find(i.ToString()) == null)
                {
                    GameObject cell = GameObject.Instantiate(VarListCellSample, VarListCellSample.transform.parent);//复制样本
                    cell.name = i.ToString();
                    cell.transform.SetParent(VarListCellSample.transform.parent);
                    cell.SetActive(true);
                }
                GameObject varListCell = VarListCellSample.transform.parent.Find(i.ToString()).gameObject;
                varListCell.SetActive(true);
                varListCell.transform.Find("IndexText").GetComponent<Text>().text = (i + 1).ToString();
                // Rounds to six decimals through the string form, parses it back, then prints the
                // shortest form. So 2.5 shows as "2.5" and 1.23456789 as "1.234568".
                float value = float.Parse(listValues[i].ToString("F" + 6));//只保留六位小数
                varListCell.transform.Find("ValueText").GetComponent<Text>().text = float.Parse(value.ToString()).ToString();
            }

            // Treats child 0 as the sample, so clone i sits at child index i+1. With the sample
            // plus five clones and three values, children 4 and 5 (named "3" and "4") are hidden.
            if (VarListCellSample.transform.parent.childCount - 1 > listValues.Count)
            {
                for (int i = listValues.Count + 1; i < VarListCellSample.transform.parent.childCount; i++)
                {
                    VarListCellSample.transform.parent.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Called last so that the expanded height uses the new element count.
            UpdateListPanel();
        }
    }
}
