/*
 * Runs full-screen first-person effects through one material on this object's Image: a kick when
 * firing, a shake on knocks and hits, noise when disconnected or jammed, red flashes on four edge
 * images, and a shader swap per state. Awake clones the Image's material, hooks display settings
 * and builds a three-state machine that starts in normal. Fire, Knock and Hieted only reset timers
 * and offsets. Update advances and fades these values every frame and then runs the current
 * state's Execute, which writes them into the material. The SetState methods switch states unless
 * the target is already current or IsEffectLock is set.
 */
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;
using COMMON;
using Base.TOOL;

namespace UI
{
    public class EffectScreen : U3DSingleton<EffectScreen>
    {
        //发射特效
        private Vector4 mFireOffset = Vector4.zero;
        /// <summary>
        /// Sampled at mFireTime, which Update moves from 0 to 1 after each Fire.
        /// </summary>
        [SerializeField] private AnimationCurve mFireCurve;
        //碰撞特效
        private Vector4 mKnockOffset = Vector4.zero;
        /// <summary>
        /// Sampled at mKnockTime, which moves from 0 to 1 after each Knock or Hieted, and scales
        /// mKnockOffset in the shader offset.
        /// </summary>
        [SerializeField] private AnimationCurve mKnockCurve;
        /// <summary>
        /// Only z is changed. The whole vector is added unscaled to _Offset in the normal state.
        /// </summary>
        private Vector4 mNoiseOffset = Vector4.zero;
        //中弹特效（屏幕边沿变红）
        private Color mHitedCol = new Color(1, 0, 0, 0);
        /// <summary>
        /// Per-instance copy made in Awake. The state classes swap its shader and set its
        /// properties.
        /// </summary>
        private Material mScreenMat;
        /// <summary>
        /// Both times rest at 1 once Update's clamp reaches it; setting one to 0 replays its curve
        /// from the start.
        /// </summary>
        private float mFireTime;
        private float mKnockTime;

        private Image mHitedImage_t;
        private Image mHitedImage_b;
        private Image mHitedImage_l;
        private Image mHitedImage_r;

        /// <summary>
        /// When false, Knock and Hieted do nothing, and Fire skips the kick but still vibrates.
        /// </summary>
        private bool mIsScreenEffect = true;
        //是否连接上
        private bool mIsConnect = false;
        private bool mIsInterferance = false; //是否受到干扰

        /// <summary>
        /// Fire cooldown in seconds. Fire ignores calls while it is above zero.
        /// </summary>
        private float mClock;

        private IDataNode mHandheldVibrateSetting;

        private Image mMaskImage_t, mMaskImage_b, mMaskImage_l, mMaskImage_r;

        /// <summary>
        /// Lazily creates four black bars, one per side, each anchored at the midpoint of its edge
        /// with the pivot on the far side, so the bar extends outward from that edge. It then sizes
        /// them to fill the gap between the parent rect and the FPV size for the given mode.
        /// </summary>
        private void UpdateMaskImage(bool value)
        {
            if (mMaskImage_t == null)
            {
                mMaskImage_t = new GameObject("mask_t", typeof(Image)).GetComponent<Image>();
                // Assigning parent keeps the world transform, so local scale is reset to one
                // afterwards.
                mMaskImage_t.transform.parent = transform;
                RectTransform rect = mMaskImage_t.GetComponent<RectTransform>();
                rect.anchorMax = new Vector2(0.5f, 1);
                rect.anchorMin = new Vector2(0.5f, 1);
                rect.pivot = new Vector2(0.5f, 0);
                rect.anchoredPosition = Vector2.zero;
                mMaskImage_t.color = Color.black;
                mMaskImage_t.transform.localScale = Vector3.one;
            }

            if (mMaskImage_b == null)
            {
                mMaskImage_b = new GameObject("mask_b", typeof(Image)).GetComponent<Image>();
                mMaskImage_b.transform.parent = transform;
                RectTransform rect = mMaskImage_b.GetComponent<RectTransform>();
                rect.anchorMax = new Vector2(0.5f, 0f);
                rect.anchorMin = new Vector2(0.5f, 0f);
                rect.pivot = new Vector2(0.5f, 1);
                rect.anchoredPosition = Vector2.zero;
                mMaskImage_b.color = Color.black;
                mMaskImage_b.transform.localScale = Vector3.one;

            }

            if (mMaskImage_l == null)
            {
                mMaskImage_l = new GameObject("mask_l", typeof(Image)).GetComponent<Image>();
                mMaskImage_l.transform.parent = transform;
                RectTransform rect = mMaskImage_l.GetComponent<RectTransform>();
                rect.anchorMax = new Vector2(0f, 0.5f);
                rect.anchorMin = new Vector2(0f, 0.5f);
                rect.pivot = new Vector2(1f, 0.5f);
                rect.anchoredPosition = Vector2.zero;
                mMaskImage_l.color = Color.black;
                mMaskImage_l.transform.localScale = Vector3.one;
            }

            if (mMaskImage_r == null)
            {
                mMaskImage_r = new GameObject("mask_r", typeof(Image)).GetComponent<Image>();
                mMaskImage_r.transform.parent = transform;
                RectTransform rect = mMaskImage_r.GetComponent<RectTransform>();
                rect.anchorMax = new Vector2(1f, 0.5f);
                rect.anchorMin = new Vector2(1f, 0.5f);
                rect.pivot = new Vector2(0f, 0.5f);
                rect.anchoredPosition = Vector2.zero;
                mMaskImage_r.color = Color.black;
                mMaskImage_r.transform.localScale = Vector3.one;
            }

            Vector2 fpvSize = Common.GetFPVSize(value);
            Vector2 fatherSize = transform.parent.GetComponent<RectTransform>().rect.size;
            // Example: a 1920x1080 parent with a 1440x1080 FPV gives top and bottom bars 0 high,
            // and left and right bars (1920 - 1440) / 2 = 240 wide.
            mMaskImage_t.GetComponent<RectTransform>().sizeDelta = new Vector2(fatherSize.x, (fatherSize.y - fpvSize.y) * 0.5f);
            mMaskImage_b.GetComponent<RectTransform>().sizeDelta = new Vector2(fatherSize.x, (fatherSize.y - fpvSize.y) * 0.5f);
            mMaskImage_l.GetComponent<RectTransform>().sizeDelta = new Vector2((fatherSize.x - fpvSize.x) * 0.5f, fatherSize.y);
            mMaskImage_r.GetComponent<RectTransform>().sizeDelta = new Vector2((fatherSize.x - fpvSize.x) * 0.5f, fatherSize.y);
        }

        /// <summary>
        /// 启用或关闭受击和发射特效
        ///</summary>
        public void EnableScreenEffect(bool b)
        {
            mIsScreenEffect = b;
        }
        private void Awake()
        {
            // Creates a new material with the effect shader and copies the Image's current
            // material properties into it. Later shader swaps and SetVector calls then affect only
            // this Image.
            GetComponent<Image>().enabled = true;
            mScreenMat = new Material(Shader.Find("Project/UI/EffectScreen"));
            mScreenMat.CopyPropertiesFromMaterial(GetComponent<Image>().material);
            GetComponent<Image>().material = mScreenMat;

            mHitedImage_t = transform.Find("hited_t").GetComponent<Image>();
            mHitedImage_b = transform.Find("hited_b").GetComponent<Image>();
            mHitedImage_l = transform.Find("hited_l").GetComponent<Image>();
            mHitedImage_r = transform.Find("hited_r").GetComponent<Image>();

            // The current value is applied once, and the listener keeps it in sync afterwards.
            IDataNode fpvEffect = SettingManager.GetSettingData("Display", "FPVEffect");
            EnableScreenEffect(fpvEffect.GetValue<bool>());
            fpvEffect.StartListener((object value) =>
            {
                EnableScreenEffect((bool)value);
            });

            IDataNode fpvFullDisplay = SettingManager.GetSettingData("Display", "FPVFullDisplay");
            SetFPVSize(fpvFullDisplay.GetValue<bool>());
            fpvFullDisplay.StartListener(OnFPVFullDisplay);

            SettingManager.GetValue<int>("Control", "Controller");

            mHandheldVibrateSetting = SettingManager.GetSettingData("Control", "HandheldVibrate");
            // Builds the state machine last; Update calls into it every frame.
            RegisterState();
        }

        private void OnDestroy()
        {
            SettingManager.GetSettingData("Display", "FPVFullDisplay").StopListener(OnFPVFullDisplay);
        }

        private void OnFPVFullDisplay(object value)
        {
            SetFPVSize((bool)value);
        }

        // Update is called once per frame
        void Update()
        {
            // Counts down the Fire cooldown. It may end slightly below zero, which Fire treats as
            // ready.
            if (mClock > 0)
            {
                mClock -= Time.deltaTime;
            }

            // The knock timer goes from 0 to 1 in 0.2 s and the fire timer in about 0.067 s.
            // Clamping then holds them at 1 until they are reset.
            mKnockTime = Mathf.Clamp(mKnockTime + Time.deltaTime * 5, -1f, 1f);
            mFireTime = Mathf.Clamp(mFireTime + Time.deltaTime * 15, -1f, 1f);

            // Noise eases toward 0 but is pinned to 1 while disconnected or under interference.
            // The interference check comes last, so it wins.
            mNoiseOffset.z = Mathf.Lerp(mNoiseOffset.z, 0, Time.deltaTime * 10f);
            mNoiseOffset.z = mIsConnect ? mNoiseOffset.z : 1;
            mNoiseOffset.z = mIsInterferance ? 1 : mNoiseOffset.z;

            // Each edge image eases toward mHitedCol, a fully transparent red, so a flash set to
            // opaque red in Hieted fades out without changing hue. Ten times delta time is about a
            // sixth of the gap per frame at 60 fps.
            mHitedImage_r.color = Color.Lerp(mHitedImage_r.color, mHitedCol, Time.deltaTime * 10f);
            mHitedImage_l.color = Color.Lerp(mHitedImage_l.color, mHitedCol, Time.deltaTime * 10f);
            mHitedImage_t.color = Color.Lerp(mHitedImage_t.color, mHitedCol, Time.deltaTime * 10f);
            mHitedImage_b.color = Color.Lerp(mHitedImage_b.color, mHitedCol, Time.deltaTime * 10f);

            // Execute runs after the values above are updated, so the material gets this frame's
            // values.
            mStateMachine.Update();
        }

        public void Knock(Vector3 dir)
        {
            // With screen effects off the knock is dropped entirely. The stored offset has w 0.
            if (!mIsScreenEffect)
            {
                return;
            }
            mKnockTime = 0;
            mKnockOffset = new Vector4(dir.x, dir.y, dir.z);
        }

        public void Fire()
        {
            // Throttles to one shot per 0.2 s. The vibration happens regardless of
            // mIsScreenEffect; only the kick is gated.
            if (mClock > 0)
            {
                return;
            }
            mClock = 0.2f;
            HandheldVibrate.CreateVibrateLevel1();
            if (mIsScreenEffect)
            {
                mFireTime = 0;
            }
        }

        public void Hieted(int id)
        {
            // The log runs before the effect gate, so hits are logged even with effects off.
            Debuger.Warning("log_ver1.0", "-------------->Hieted " + id);
            if (!mIsScreenEffect)
            {
                return;
            }
            // Each id lights one edge image and picks a fixed knock direction; ids 5 and 6 reuse
            // the left and right edges of ids 3 and 4. Any other id only sets the noise and
            // replays the knock with the previous mKnockOffset.
            switch (id)
            {
                case 1: //底盘前装甲板
                    mHitedImage_b.color = Color.red;
                    mKnockOffset = new Vector4(-0.1f, 0f, 0f, 0f);
                    break;
                case 2: //底盘后装甲板
                    mHitedImage_t.color = Color.red;
                    mKnockOffset = new Vector4(0.1f, 0f, 0f, 0f);
                    break;
                case 3: //底盘左装甲板
                    mHitedImage_l.color = Color.red;
                    mKnockOffset = new Vector4(0f, 0.1f, 0f, 0f);
                    break;
                case 4: //底盘右装甲板
                    mHitedImage_r.color = Color.red;
                    mKnockOffset = new Vector4(0f, -0.1f, 0f, 0f);
                    break;
                case 5: //云台左装甲板
                    mHitedImage_l.color = Color.red;
                    mKnockOffset = new Vector4(0f, 0.1f, 0f, 0f);
                    break;
                case 6: //云台右装甲板
                    mHitedImage_r.color = Color.red;
                    mKnockOffset = new Vector4(0f, -0.1f, 0f, 0f);
                    break;
            }
            // Noise starts at 0.5 and Update eases it back to 0 while connected.
            mNoiseOffset = new Vector4(0, 0, 0.5f);

            mKnockTime = 0;
        }

        public bool IsConnect
        {
            get
            {
                return mIsConnect;
            }
            set
            {
                mIsConnect = value;
                // Losing the connection returns to the normal state, unless locked. That state
                // writes mNoiseOffset, which Update keeps at 1 while disconnected.
                if (!mIsConnect)
                {
                    SetStateNormal();
                }
            }
        }

        public bool IsInterferance
        {
            get { return mIsInterferance; }
            set { mIsInterferance = value; }
        }

        /// <summary>
        /// While true, none of the SetState methods can change the state.
        /// </summary>
        public bool IsEffectLock { get; set; }

        public void SetFPVSize(bool value)
        {
            // Resizes this object's rect to the FPV size returned for the given mode.
            transform.GetComponent<RectTransform>().sizeDelta = Common.GetFPVSize(value);
        }

        #region 状态机
        /// <summary>
        /// These values are also the keys the states are registered under in RegisterState.
        /// </summary>
        private enum State
        {
            normal = 1,
            dead = 2,
            wait = 3,
        }

        private class StateNormal : BRIREREL.Foundations.State<EffectScreen>
        {
            public override void Enter(EffectScreen root)
            {
                // Records the state so the SetState methods can skip a redundant change.
                root.mState = State.normal;
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreen");
            }

            public override void Execute(EffectScreen root)
            {
                // Offset = fire offset × fire curve + knock offset × knock curve + noise. Once
                // both timers reach 1, only the curves' end values and the noise contribute.
                root.mScreenMat.SetVector("_Offset", root.mFireOffset * root.mFireCurve.Evaluate(root.mFireTime) +
                                                    root.mKnockOffset * root.mKnockCurve.Evaluate(root.mKnockTime) + root.mNoiseOffset);
            }
        }

        private class StateDead : BRIREREL.Foundations.State<EffectScreen>
        {
            float mCurrBWOffset = 0;
            float mBWOffset = 1;

            public override void Enter(EffectScreen root)
            {
                root.mState = State.dead;
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreenWB");
                // Restarts the fade each time the dead state is entered.
                mCurrBWOffset = 0;
            }

            public override void Execute(EffectScreen root)
            {
                // _WBOffset eases from 0 toward 1 at five times delta time per frame.
                mCurrBWOffset = Mathf.Lerp(mCurrBWOffset, mBWOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_WBOffset", mCurrBWOffset);
            }
        }

        private class StateWait : BRIREREL.Foundations.State<EffectScreen>
        {
            /// <summary>
            /// Targets paired with eased current values. This mNoiseOffset belongs to the state and
            /// is separate from the screen's field of the same name.
            /// </summary>
            float mCurrNoiseOffset = 0, mNoiseOffset = 0;
            float mCurrColorOffset = 0, mColorOffset = 0;

            public override void Enter(EffectScreen root)
            {
                root.mState = State.wait;
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreeFnuzzy");
                // The handler is registered only while this state is active, and Exit removes it.
                EventMachine.Register(CommonEventID.Event_Effect_FPVFnuzzy, OnSetFPVFnuzzy);
            }

            public override void Exit(EffectScreen root)
            {
                EventMachine.Unregister(CommonEventID.Event_Effect_FPVFnuzzy, OnSetFPVFnuzzy);
                mCurrNoiseOffset = 0;
                // Only the current values are reset. The targets keep the last event's values, so
                // re-entering eases from 0 back toward them.
                mCurrColorOffset = 0;
            }

            public override void Execute(EffectScreen root)
            {
                mCurrNoiseOffset = Mathf.Lerp(mCurrNoiseOffset, mNoiseOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_NoiseOffset", mCurrNoiseOffset);

                mCurrColorOffset = Mathf.Lerp(mCurrColorOffset, mColorOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_ColorOffset", mCurrColorOffset);
            }

            private void OnSetFPVFnuzzy(params object[] args)
            {
                // true sets targets of 0.15 noise and 1 colour; false sets both to 0.
                mNoiseOffset = (bool)args[0] ? 0.15f : 0f;
                mColorOffset = (bool)args[0] ? 1f : 0f;
            }
        }
        #endregion

        #region 状态
        private State mState;
        private StateMachine<EffectScreen> mStateMachine;
        #endregion

        public void SetStateNormal()
        {
            // Skips when already in that state or when IsEffectLock is set. The dead and wait
            // setters follow the same rule.
            if (mState != State.normal && !IsEffectLock)
            {
                mStateMachine.ChangeState(State.normal);
            }
        }

        public void SetStateDead()
        {
            if (mState != State.dead && !IsEffectLock)
            {
                mStateMachine.ChangeState(State.dead);
            }
        }

        public void SetStateWait()
        {
            if (mState != State.wait && !IsEffectLock)
            {
                mStateMachine.ChangeState(State.wait);
            }
        }

        private void RegisterState()
        {
            mStateMachine = new StateMachine<EffectScreen>(this);
            mStateMachine.Add(State.normal, new StateNormal());
            mStateMachine.Add(State.dead, new StateDead());
            mStateMachine.Add(State.wait, new StateWait());

            // The machine starts in the normal state.
            mStateMachine.SetCurrentState(State.normal);
        }
    }
}
