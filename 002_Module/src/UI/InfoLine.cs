/*
 * Shows the robot's current and total HP on a slider and a "current / total" label. Two controller
 * listeners, registered in Awake and removed in OnDestroy, feed the values. Both start at -1, and
 * each update redraws with whatever has arrived so far.
 */
using UnityEngine;
using Base.TOOL;
using UnityEngine.UI;
using Base.CONTROL;

namespace UI
{
    using BRIREREL;
    using BRIREREL.Foundations;
    using COMMON;

    public class InfoLine : U3DSingleton<InfoLine>
    {
        private Slider mHPSlider;
        private Text mHPText;

        private IControl mController;
        private int mHP = -1;
        private int mMaxHP = -1;
        void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
        }

        private void OnDestroy()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
        }

        public void OnRobomasterSystemCurrentHP(params object[] args)
        {
            // HP arrives as a float and is truncated, so 99.7 becomes 99.
            mHP = (int)((float)args[0]);
            Debuger.Log("log_ver1.0", "InfoLine----->OnRobomasterSystemCurrentHP: mHp:"+ mHP);
            ShowHP();
        }

        public void OnRobomasterSystemTotalHP(params object[] args)
        {
            mMaxHP = (int)((float)args[0]);
            ShowHP();
        }

        /// <summary>
        /// UI references are looked up lazily, because a listener can fire before they are set.
        /// While the total is still -1, the current HP is copied into it, so 80 alone shows "80 /
        /// 80". That copy is no longer -1, so a later 60 shows "60 / 80" until the real total
        /// arrives.
        /// </summary>
        private void ShowHP()
        {
            if (mHPSlider == null || mHPText == null)
            {
                mHPSlider = transform.Find("HPLine").GetComponent<Slider>();
                mHPText = transform.Find("HPLine/Num").GetComponent<Text>();
            }

            if (mMaxHP == -1)
            {
                //防止总血量还未拿到就拿到了当前血量
                mMaxHP = mHP;
            }

            mHPSlider.maxValue = mMaxHP;
            mHPSlider.value = mHP;
            mHPText.text = mHP.ToString() + " / " + mMaxHP.ToString();

        }
    }

}
