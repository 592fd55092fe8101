/*
 * Drives a loading screen with a three-state machine: Init starts the animations and picks a
 * background, Wait polls until progress reaches 1, and End fades the view out and then sends a
 * close event for the loading module. Progress arrives through the loading event and is eased into
 * a slider every frame. A negative progress in that event shows a random tip for a module type
 * instead.
 */
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Loading.View
{
    /// <summary>
    /// 加载界面
    /// </summary>
    public class ViewLoading : UIView
    {
        /// <summary>
        /// 状态枚举
        /// </summary>
        enum State
        {
            Init,
            Wait,
            End
        }

        /// <summary>
        /// 状态机
        /// </summary>
        private StateMachine<ViewLoading> mStateMachine;

        /// <summary>
        /// 进度条
        /// </summary>
        private Slider mSlider;

        /// <summary>
        /// 进度
        /// </summary>
        private float mProgress = 0f;

        public float Progress { get => mProgress; set => mProgress = value; }

        /// <summary>
        /// Reaching 1 or more is what moves Wait to End, so a value past 1 also ends loading.
        /// </summary>
        private bool IsEnd { get => Progress >= 1; }

        private void Awake()
        {
            // Both handlers are removed in OnDestroy so the event machine stops calling back into
            // a destroyed view.
            EventMachine.Register(CommonEventID.Event_UIView_Loading, OnUIViewLoading);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnCreateUIView);

            mStateMachine = new StateMachine<ViewLoading>(this);

            mStateMachine.Add(State.Init, new StateInit());
            mStateMachine.Add(State.Wait, new StateWait());
            mStateMachine.Add(State.End, new StateEnd());

            mStateMachine.SetCurrentState(State.Init);
        }

        private void OnDestroy()
        {

            EventMachine.Unregister(CommonEventID.Event_UIView_Loading, OnUIViewLoading);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnCreateUIView);
        }

        // Update is called once per frame
        void Update()
        {
            mStateMachine.Update();

            // The slider is only found in StateInit.Enter, so this guards any frame before that.
            if (mSlider != null)
            {
                // Eases the bar instead of jumping: at 60 fps the factor is about 0.17, closing
                // about a sixth of the gap per frame.
                mSlider.value = Mathf.Lerp(mSlider.value, Progress, Time.deltaTime * 10);
            }
        }


        void OnUIViewLoading(params object[] args)
        {
            // args[0] must be a boxed float; 0 or more is a plain progress update and the method
            // stops here.
            float progress = (float)args[0];
            if (progress >= 0)
            {
                Progress = progress;
                return;
            }

            string strKey = "";
            int num = 1;

            ModuleType type = (ModuleType)args[1];
            switch (type)
            {
                case ModuleType.MT_Menu:
                case ModuleType.MT_LoginAndRegister:
                case ModuleType.MT_Drama:
                case ModuleType.MT_MediaLibrary:
                case ModuleType.MT_DeviceActivation:
                case ModuleType.MT_FirmwareUpgrade:
                case ModuleType.MT_FPVTool:
                    // Random.Range with ints excludes the upper bound, so this yields tip 1 or 2;
                    // the single-player case yields 1 to 9.
                    num = UnityEngine.Random.Range(1, 3);
                    strKey = "loading_tip_default_" + num;
                    break;
                case ModuleType.MT_SinglePlayer:
                    num = UnityEngine.Random.Range(1, 10);
                    strKey = "loading_tip_single_" + num;
                    break;
                case ModuleType.MT_Battle:
                    num = UnityEngine.Random.Range(1, 3);
                    strKey = "loading_tip_battle_" + num;
                    break;
                case ModuleType.MT_LAB:
                    num = UnityEngine.Random.Range(1, 3);
                    strKey = "loading_tip_lab_" + num;
                    break;
                default:
                    // Unlisted modules leave strKey empty, so no tip is shown.
                    UnityEngine.Debug.LogWarning("ViewLoading: Not Supported ModuleType:" + type);
                    break;
            }
            if (!string.IsNullOrEmpty(strKey))
            {
                transform.Find("Tip/TipTitle/TipContent").GetComponent<TextLanguages>().Key = strKey;
                // The text key is set first, then the tip group fades in over 0.3 seconds.
                transform.Find("Tip").GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            }
        }

        void OnCreateUIView(params object[] args)
        {
            // Moves this view to the end of its parent's children so it draws over its siblings
            // whenever a view opens.
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// 初始化状态
        /// </summary>
        class StateInit : BRIREREL.Foundations.State<ViewLoading>
        {
            public override void Enter(ViewLoading root)
            {
                // Both loops never end: the text pulses its alpha toward 0.4 and back, and the
                // icon turns -360 degrees every 2.4 seconds at constant speed.
                root.transform.Find("LoadingText").GetComponent<Text>().DOFade(0.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                root.transform.Find("LoadingIcon").DORotate(Vector3.forward * -360, 2.4f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);

                root.mSlider = root.transform.Find("Slider").GetComponent<Slider>();

                // With a product type of 2 the index runs 0 to 5, otherwise 0 to 3, since n + 1 is
                // the exclusive bound.
                int n = (int)ProductIdentifyManager.defaultManager().ProductType == 2 ? 5 : 3;

                int index = UnityEngine.Random.Range(0, n + 1);

                root.transform.Find("Background").GetComponent<Image>().GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f);
                root.transform.Find("Gird").GetComponent<Image>().GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f);

                Image img = root.transform.Find("Image").GetComponent<Image>();
                img.sprite = Resources.Load<Sprite>("LoadingImages/loading_bg_" + index);
                img.GetComponent<Image>().DOColor(new Color(0.8f, 0.8f, 0.8f, 1), 0.3f);

                root.mStateMachine.ChangeState(State.Wait);

            }
        }

        /// <summary>
        /// 等待状态
        /// </summary>
        class StateWait : BRIREREL.Foundations.State<ViewLoading>
        {
            public override void Execute(ViewLoading root)
            {
                if (root.IsEnd)
                {
                    root.mStateMachine.ChangeState(State.End);
                }
            }
        }

        /// <summary>
        /// 结束状态
        /// </summary>
        class StateEnd : BRIREREL.Foundations.State<ViewLoading>
        {
            public override void Enter(ViewLoading root)
            {
                CanvasGroup group = root.GetComponent<CanvasGroup>();
                // Alpha is reset to 1, then after a 1 second delay it fades to 0 over 0.5 seconds,
                // and only then is the close event sent.
                group.alpha = 1;
                group.DOFade(0, 0.5f).SetDelay(1).OnComplete(() =>
                {
                    EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Loading);
                });
            }
        }
    }
}
