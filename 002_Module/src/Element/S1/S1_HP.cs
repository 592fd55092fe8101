/*
 * Shows the robot's current HP on a slider and in text, fed by controller listeners for current
 * and total HP. Both values start at -1, and ShowHP treats a missing total as equal to the current
 * HP. When HP falls to a third of the total or lower but is not 0, the fill turns red and a mask
 * appears; the original fill color comes back when HP recovers. Enabling or disabling the object
 * switches the robot's system function, and lock events hide the object through a shared counter.
 */
using COMMON;
using Base.TOOL;
using BRIREREL;
using static BRIREREL.Foundations.BaseEventMachine;
using UnityEngine;
using UnityEngine.UI;
using Base.CONTROL;
using BRIREREL.Foundations;

namespace Element.S1
{
    public class S1_HP : U3DSingleton<S1_HP>
    {

        private int mHP = -1;
        private int mMaxHP = -1;
        private Slider mHPSlider;
        private Text mHPText;
        private Image mMask;
        private Image mFill;
        private IControl mController;
        int _Count;
        bool _OldHPLow = false;
        Color _FillColor;

        IControl Controller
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

        private void Awake()
        {
            // 测试代码
            mHP = 1200;
            // With the total still -1, ShowHP copies 1200 into it, so the bar starts full at 1200
            // of 1200.
            ShowHP();

            Controller.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            Controller.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotConnect);
            EventMachine.Register(CommonEventID.Event_RobotLockControl, OnLockControl);
            EventMachine.Register(CommonEventID.Event_RobotLockHP, OnLockControl);
        }

        private void OnDestroy()
        {
            Controller.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            Controller.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotConnect);
            EventMachine.Unregister(CommonEventID.Event_RobotLockControl, OnLockControl);
            EventMachine.Unregister(CommonEventID.Event_RobotLockHP, OnLockControl);
        }


        void OnEnable()
        {
            OnBloodCalcEnable(true);
        }

        void OnDisable()
        {
            OnBloodCalcEnable(false);
        }

        // 监听到后更新
        public void OnRobomasterSystemCurrentHP(params object[] args)
        {
            // Values arrive as boxed floats, so they must be unboxed as float before the int cast,
            // which truncates; for example, 99.7 becomes 99.
            mHP = (int)(float)args[0];
            ShowHP();
        }

        public void OnRobomasterSystemTotalHP(params object[] args)
        {
            mMaxHP = (int)(float)args[0];
            ShowHP();
        }

        /// <summary>
        /// Control locks and HP locks share this counter, and the bar is shown only when the count
        /// is zero.
        /// </summary>
        void OnLockControl(params object[] args)
        {
            _Count += (bool)args[0] ? 1 : -1;
            _Count = Mathf.Max(0, _Count);
            gameObject.SetActive(_Count == 0 ? true : false);
        }

        void OnRobotConnect(params object[] args)
        {
            if ((bool)args[0])
            {
                // Uses activeInHierarchy, so a hidden parent keeps the function off.
                OnBloodCalcEnable(gameObject.activeInHierarchy);
            }
        }
        void OnBloodCalcEnable(bool enable)
        {
            var hp = new BRIRERELFunctionEnableParamValue();
            hp.SetFunctionEnable(BRIRERELRmEnableFunctionType.ROBOMASTER_SYSTEM, enable);
            Controller.SendRobomasterSystemFunctionEnable(hp);
        }

        void ShowHP()
        {
            // The child lookups run on the first call, which is already in Awake.
            if(mHPSlider == null || mHPText == null)
            {
                mHPSlider = transform.Find("HPLine").GetComponent<Slider>();
                mHPText = transform.Find("Num").GetComponent<Text>();
                mMask = transform.Find("Mask").GetComponent<Image>();
                mFill = transform.Find("HPLine/Fill Area/Fill").GetComponent<Image>();
                _FillColor = mFill.color;    
            }

            if(mMaxHP == -1)
            {
                mMaxHP = mHP;
            }

            mHPSlider.maxValue = mMaxHP;
            mHPSlider.value = mHP;
            mHPText.text = "HP " + mHP;
            // With a total of 1200, integer division gives a limit of 400: 400 counts as low, 401
            // does not, and 0 is excluded.
            var curHPLow = mHP <= mMaxHP/3 && mHP != 0;

            // The color and mask change only when the low state flips.
            if (curHPLow == _OldHPLow)
            {
                return;
            }

            mFill.color = curHPLow ? Color.red : _FillColor;
            mMask.gameObject.SetActive(curHPLow);
            _OldHPLow = curHPLow;
        }
    }
}
