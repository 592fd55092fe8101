/*
 * Shows the robot's first-person video in a UI Image and layers screen effects over it through a
 * small state machine. On enable it picks real or simulator mode. Real mode waits for the
 * service's Command, ensures a BRIRERELCamera on the UI root and streams raw frames into a
 * 1280x720 texture. Simulator mode waits for a camera tagged VirtualCamera and displays its render
 * texture. Each frame, Update eases the noise offset and ticks the state machine, whose normal,
 * dead and wait states swap the screen material's shader and animate its parameters. Going to the
 * background and returning toggles enabled, which stops and restarts the video hookup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;
using BRIREREL.Robot.Component;
using Base.TOOL;
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using UI;

namespace Modules.FPVTool
{
    public class FPVToolScreen : MonoBehaviour
    {
        protected IControl mController;
        private ConnectMode mMode;
        /// <summary>
        /// Only z is changed: it decays toward 0 while the controller is connected and is pinned to
        /// 1 while it is not. StateNormal pushes it to the shader as _Offset.
        /// </summary>
        private Vector4 mNoiseOffset = Vector4.zero;
        #region Material
        /// <summary>
        /// A separate material instance, so shader swaps and property changes here do not alter the
        /// material the Image started with.
        /// </summary>
        private Material mScreenMat;
        #endregion
        #region Components
        private Image mReticleA;
        private Image mReticleB;
        private Image mCurrReticle;
        #endregion

        public Image mImageTex;

        private BRIRERELCamera mBRIRERELCamera;
        /// <summary>
        /// True only when Connect added the BRIRERELCamera itself. OnDestroy destroys the camera
        /// only then, leaving a pre-existing one on the UI root in place.
        /// </summary>
        private bool mIsMyCreate = false;
        private Texture2D mRawVideoTexture = null;
        private bool mIsScreenEffect = true;

        /// <summary>
        /// Each state's Enter writes this value, so the SetState methods can skip a change into the
        /// state that is already active.
        /// </summary>
        private State mState = State.normal;
        private StateMachine<FPVToolScreen> mStateMachine;

        private void Awake()
        {
            var screen = transform.Find("Screen").GetComponent<Image>();
            screen.enabled = true;
            screen = transform.Find("Screen").GetComponent<Image>();
            mScreenMat = new Material(Shader.Find("Project/UI/EffectScreen"));
            // Copying the properties carries the Image's existing material settings over to the
            // new shader.
            mScreenMat.CopyPropertiesFromMaterial(screen.material);
            screen.material = mScreenMat;

            mReticleA = transform.Find("Screen/reticleA").GetComponent<Image>();
            mReticleB = transform.Find("Screen/reticleB").GetComponent<Image>();
            
            BRIREREL.BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground += OnEnterBackground;
            BRIREREL.BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground += OnEnterForeground;

            // Update ticks mStateMachine every frame, so the state machine is built here in Awake,
            // before any Update runs.
            RegisterState();
            StartCoroutine(IHide());
        }
        /// <summary>
        /// Waits two frames, then fades the optional MaskPanel to transparent over 0.3 seconds.
        /// </summary>
        IEnumerator IHide()
        {
            yield return null;
            yield return null;
            var maskpanel = transform.Find("MaskPanel");
            if (maskpanel != null)
                maskpanel.GetComponent<Image>().DOFade(0.0f, 0.3f);
        }
        private void OnEnable()
        {
            // The mode is re-read on every enable, so a later enable can connect in the other
            // mode.
            mMode = GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real;
            mController = ControllerFactory.GetControl(mMode);
            StartCoroutine(Connect());
        }

        private void OnDisable()
        {
            // mController is fetched again in OnEnable before Update can run, because a disabled
            // component gets no Update calls.
            mController = null;
            // Only real mode started listening for video data, so only real mode stops it.
            if(mMode == ConnectMode.Real)
                BRIRERELServiceManager.Instance.Video.stopListenVideoData(onUpdateTextureData);
            // This also ends a Connect coroutine that is still polling.
            StopAllCoroutines();
        }
        private void OnDestroy()
        {
            BRIREREL.BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground -= OnEnterBackground;
            BRIREREL.BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground -= OnEnterForeground;
            if (mBRIRERELCamera != null && mIsMyCreate)
            {
                Debug.LogWarning("race----->toolScreen destroy brirerelCamera");
                DestroyImmediate(mBRIRERELCamera);
            }
        }

        private void Update()
        {
            // With t = deltaTime*10 at 60 fps, t is about 0.167, so z goes from 1 to about 0.83 in
            // one frame and then keeps easing toward 0.
            mNoiseOffset.z = Mathf.Lerp(mNoiseOffset.z, 0, Time.deltaTime * 10);
            // While disconnected, z is reset to 1 each frame, so full noise holds until the
            // connection returns.
            mNoiseOffset.z = mController.IsConnect() ? mNoiseOffset.z : 1.0f;
            mStateMachine.Update();
        }

        public void EnableScreenEffect(bool b)
        {
            mIsScreenEffect = b;
        }
        /// <summary>
        /// Hides the current reticle, then shows A for 0 or B for 1. Any other value keeps the
        /// previous reticle and shows it again; before the first valid call, nothing is shown.
        /// </summary>
        public void SetReticleType(int i)
        {
            if(mCurrReticle != null)
            {
                mCurrReticle.gameObject.SetActive(false);
            }
            if (i == 0)
            {
                mCurrReticle = mReticleA;
            }
            else if (i == 1) {
                mCurrReticle = mReticleB;
            }
            if (mCurrReticle != null)
            {
                mCurrReticle.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// f is a fraction of half the screen height. On a 1080-pixel screen, f = 0.5 gives a y of
        /// 270. Both reticles are moved so switching type keeps the offset.
        /// </summary>
        public void SetReticleYOffset(float f)
        {
            RectTransform tm = mReticleA.GetComponent<RectTransform>();
            tm.anchoredPosition = new Vector2(tm.anchoredPosition.x, f * Screen.height*0.5f);
            tm = mReticleB.GetComponent<RectTransform>();
            tm.anchoredPosition = new Vector2(tm.anchoredPosition.x, f * Screen.height * 0.5f);
        }
        /// <summary>
        /// Same as the Y offset but for half the width: f = -1 on a 1920-pixel screen gives an x of
        /// -960.
        /// </summary>
        public void SetReticleXOffset(float f)
        {
            RectTransform tm = mReticleA.GetComponent<RectTransform>();
            tm.anchoredPosition = new Vector2(f * Screen.width * 0.5f, tm.anchoredPosition.y);
            tm = mReticleB.GetComponent<RectTransform>();
            tm.anchoredPosition = new Vector2(f * Screen.width * 0.5f, tm.anchoredPosition.y);
        }
        IEnumerator Connect()
        {
            if (mMode == ConnectMode.Real)
            {
                // Polls every 0.25 seconds until the command service exists.
                while (BRIRERELServiceManager.Instance.Command == null)
                {
                    yield return new WaitForSeconds(0.25f);
                }
                // A camera kept from an earlier enable is reused, so mIsMyCreate keeps its first
                // value.
                if (mBRIRERELCamera == null)
                {
                    mBRIRERELCamera = UIViewRoot.Instance.gameObject.GetComponent<BRIRERELCamera>();
                    if(mBRIRERELCamera == null)
                    {
                        mIsMyCreate = true;
                        mBRIRERELCamera =UIViewRoot.Instance.gameObject.AddComponent<BRIRERELCamera>();
                        Debug.LogWarning("race----->toolScreen add brirerelCamera");
                    }
                    else {
                        mIsMyCreate = false;
                    }
                   
                }
                // From here on, frames arrive through onUpdateTextureData.
                BRIRERELServiceManager.Instance.Video.startListenVideoData(onUpdateTextureData);
            }
            else if (mMode == ConnectMode.UnReal)
            {
                GameObject camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                // The lookup runs before the first wait, so a camera that already exists is used
                // without delay.
                while (camobj == null)
                {
                    camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                    yield return new WaitForSeconds(0.25f);
                }
               
                RenderTexture renderTex = Resources.Load<RenderTexture>("GameRenderTexture");
                renderTex.Release();//当点击两次按钮时有时会出现crash

                // The render texture takes the Image's rect size, with the int cast dropping
                // fractions; a width of 640.7 becomes 640.
                Rect rect = mImageTex.GetComponent<RectTransform>().rect;
                renderTex.width = (int)rect.width;
                renderTex.height = (int)rect.height;
                camobj.GetComponent<Camera>().targetTexture = renderTex;

                // ToInt64 keeps the full native pointer when it is passed as long.
                onUpdateTexture(renderTex.GetNativeTexturePtr().ToInt64(), renderTex.width, renderTex.height);
            }
        }

        /// <summary>
        /// Wraps an existing native texture as a Texture2D and shows it as a sprite pivoted at
        /// (0,0). The Image's material is saved and put back around the sprite change.
        /// </summary>
        public void onUpdateTexture(long textureID, int width, int height)
        {
            Texture2D videoTexture = Texture2D.CreateExternalTexture(width, height, TextureFormat.RGBA32, false, false, (IntPtr)textureID);
            videoTexture.wrapMode = TextureWrapMode.MirrorOnce;

            Material mat = mImageTex.material;
            mImageTex.sprite = Sprite.Create(videoTexture, new Rect(0, 0, videoTexture.width, videoTexture.height), new Vector2(0, 0));
            mImageTex.material = mat;
        }

        /// <summary>
        /// The 1280x720 RGB24 texture is created on the first frame and reused afterwards. Each
        /// buffer is loaded as one whole frame of that format, which is 1280*720*3 = 2,764,800
        /// bytes.
        /// </summary>
        public void onUpdateTextureData(byte[] buffer)
        {
            if (mRawVideoTexture == null)
            {
                mRawVideoTexture = new Texture2D(1280, 720, TextureFormat.RGB24, false);

                Material mat = mImageTex.material;
                mImageTex.sprite = Sprite.Create(mRawVideoTexture, new Rect(0, 0, mRawVideoTexture.width, mRawVideoTexture.height), new Vector2(0, 0));
                mImageTex.material = mat;
            }

            mRawVideoTexture.LoadRawTextureData(buffer);
            mRawVideoTexture.Apply();
        }
        /// <summary>
        /// Setting enabled to false runs OnDisable, which stops listening and stops the coroutines.
        /// The foreground handler re-enables the component, which runs OnEnable and restarts
        /// Connect.
        /// </summary>
        void OnEnterBackground()
        {
            Debug.Log("[UC] APP Enter Background！！");
            enabled = false;
        }
        void OnEnterForeground()
        {
            Debug.Log("[UC] APP Enter Foreground！！");
            enabled = true;
        }

        public void SetStateNormal()
        {
            if(mState != State.normal)
            {
                mStateMachine.ChangeState(State.normal);
            }
        }
        public void SetStateDead()
        {
            if(mState != State.dead)
            {
                mStateMachine.ChangeState(State.dead);
            }
        }
        public void SetStateWait()
        {
            if(mState != State.wait)
                mStateMachine.ChangeState(State.wait);

        }

        /// <summary>
        /// The screen starts in normal; the states are single instances reused on every change.
        /// </summary>
        private void RegisterState()
        {
            mStateMachine = new StateMachine<FPVToolScreen>(this);
            mStateMachine.Add(State.normal, new StateNormal());
            mStateMachine.Add(State.dead, new StateDead());
            mStateMachine.Add(State.wait, new StateWait());
            mStateMachine.SetCurrentState(State.normal);
        }
        class StateNormal : BRIREREL.Foundations.State<FPVToolScreen>
        {
            public override void Enter(FPVToolScreen root)
            {
                root.mState = State.normal;
                // Enter swaps in the shader; Execute then pushes the shared noise offset every
                // frame.
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreen");
            }
            public override void Execute(FPVToolScreen root)
            {
                root.mScreenMat.SetVector("_Offset", root.mNoiseOffset);
            }
        }
        class StateDead : BRIREREL.Foundations.State<FPVToolScreen>
        {
            /// <summary>
            /// The dead state eases _WBOffset from 0 toward 1 at rate deltaTime*5, restarting from
            /// 0 on each entry.
            /// </summary>
            private float mBWOffset = 1;
            private float mCurrBWOffset;
            public override void Enter(FPVToolScreen root)
            {
                root.mState = State.dead;
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreenWB");
                mCurrBWOffset = 0;
            }
            public override void Execute(FPVToolScreen root)
            {
                mCurrBWOffset = Mathf.Lerp(mCurrBWOffset, mBWOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_WBOffset", mCurrBWOffset);
            }
        }
        class StateWait : BRIREREL.Foundations.State<FPVToolScreen>
        {
            /// <summary>
            /// These targets are switched by OnSetFPVFnuzzy: true gives 0.15 and 1, false gives 0
            /// and 0. The current values are not reset in Enter, so they carry over between
            /// entries.
            /// </summary>
            private float mNoiseOffset = 0.15f;
            private float mColorOffset = 1f;
            
            private float mCurrNoiseOffset;
            private float mCurrColorOffset;
            public override void Enter(FPVToolScreen root)
            {
                root.mState = State.wait;
                root.mScreenMat.shader = Shader.Find("Project/UI/EffectScreeFnuzzy");
                // The state listens only while it is active, and Exit removes the listener. A flag
                // sent in another state is lost, and the targets keep their last value.
                EventMachine.Register(CommonEventID.Event_Effect_FPVFnuzzy, OnSetFPVFnuzzy);
            }
            public override void Exit(FPVToolScreen root)
            {
                EventMachine.Unregister(CommonEventID.Event_Effect_FPVFnuzzy, OnSetFPVFnuzzy);
            }
            public override void Execute(FPVToolScreen root)
            {
                mCurrNoiseOffset = Mathf.Lerp(mCurrNoiseOffset, mNoiseOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_NoiseOffset", mCurrNoiseOffset);
                mCurrColorOffset = Mathf.Lerp(mCurrColorOffset, mColorOffset, Time.deltaTime * 5);
                root.mScreenMat.SetFloat("_ColorOffset", mCurrColorOffset);
            }
            private void OnSetFPVFnuzzy(params object[] args)
            {
                mNoiseOffset = (bool)args[0] ? 0.15f : 0f;
                mColorOffset = (bool)args[0] ? 1f : 0f;
            }
        }
        enum State
        {
            /// <summary>
            /// The values start at 1, so none of them is 0.
            /// </summary>
            normal = 1,
            dead,
            wait
        }
    }
}
