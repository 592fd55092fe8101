/*
 * Builds the inner tools window on Awake. Each prefab in the "InnerToolsView" resources folder,
 * except one excluded by name, becomes a tool panel under RightBar with a menu toggle cloned from
 * a template. Turning a toggle on or off shows or hides its panel.
 */
using BRIREREL;
using BRIREREL.Foundations;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewInnerTools : UIView
    {
        void Awake()
        {
            Transform mRightBar = transform.Find("RightBar");
            Transform mTogggle = transform.Find("MenuScrollView/Viewport/Content/Toggle");
            UnityEngine.Object[] mPrefabs = Resources.LoadAll("InnerToolsView");
            for (int i = 0; i < mPrefabs.Length; i++)
            {
                if (((GameObject)mPrefabs[i]).name != "0RobotFactoryScrollView")
                {
                    // mTool is declared inside the loop, so each toggle's listener controls its
                    // own panel.
                    UITool mTool = GameObject.Instantiate((GameObject)mPrefabs[i], mRightBar).GetComponent<UITool>();
                    Toggle mToggle = GameObject.Instantiate(mTogggle.gameObject, mTogggle.parent).GetComponent<Toggle>();
                    mToggle.transform.Find("UpText").GetComponent<Text>().text = mTool.GetName();
                    mToggle.transform.Find("DownText").GetComponent<Text>().text = mTool.GetName();
                    mToggle.onValueChanged.AddListener(delegate (bool b)
                    {
                        mTool.gameObject.SetActive(b);
                    });
                    mToggle.gameObject.SetActive(true);
                    // Only the prefab at index 0 starts selected, and the listener is attached
                    // first so that change reaches its panel; if index 0 is the excluded prefab,
                    // no toggle is set on here.
                    mToggle.isOn = i == 0;
                }
            }
        }

        //关闭
        public void OnClose()
        {

        }
    }
}
