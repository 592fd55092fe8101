/*
 * Shows the first-person video in the mImageTex image and passes robot events on to the
 * EffectScreen singleton. Each enable picks real or simulated mode from GlobeValue.IsSimulator,
 * gets the matching controller, starts the Connect coroutine, and registers the connection
 * listener and four EventMachine handlers; OnDisable undoes all of these. In real mode, frames
 * arrive as raw byte buffers through onUpdateTextureData. In simulated mode, a tagged scene camera
 * renders into a shared RenderTexture, which onUpdateTexture wraps once. Going to the background
 * disables the component and returning enables it, so the whole connection path runs again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    using Base.CONTROL;
    using Base.TOOL;
    using BRIREREL;
    using BRIREREL.Foundations;
    using BRIREREL.Robot.Component;
    using BRIREREL.Robot.Advance;
    using COMMON;

    public class FPVScreen : MonoBehaviour
    {
        /// <summary>
        /// Controller for the current mode; set in OnEnable and cleared in OnDisable, so it is null
        /// while the component is disabled.
        /// </summary>
        protected IControl mController;
        /// <summary>
        /// Chosen again on each enable; Connect and OnDisable both branch on it, so real-only setup
        /// and teardown stay paired.
        /// </summary>
        private ConnectMode mMode;
        /// <summary>
        /// Last interference flag received; reset to false on every enable.
        /// </summary>
        private bool mIsInterferance = false;

        public Image mImageTex;
        /// <summary>
        /// Camera component on the UIViewRoot object, found or added in real mode; it is kept
        /// across enables and destroyed only in OnDestroy.
        /// </summary>
        private BRIRERELCamera mBRIRERELCamera;
        /// <summary>
        /// Created on the first real-mode frame at 1280x720 RGB24 and reused for every later frame.
        /// </summary>
        private Texture2D mRawVideoTexture;

        private void OnEnable()
        {
            mMode = GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real;
            mController = ControllerFactory.GetControl(mMode);

            // Connect runs as a coroutine because it may wait, polling every 0.25 s, for the
            // service or the virtual camera to appear.
            StartCoroutine(Connect());

            mIsInterferance = false;

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            EventMachine.Register(CommonEventID.Event_RobotBeHited, OnRobotBehited);
            EventMachine.Register(CommonEventID.Event_RobotFire, OnRobotFire);
            EventMachine.Register(CommonEventID.Event_RobotInterference, OnRobotInterference);
            EventMachine.Register(CommonEventID.Event_RobotHPChange, OnRobotHPChange);
        }

        private void OnDisable()
        {
            // Removal uses the same key, handler and owner as the registration in OnEnable.
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mController = null;

            // Only the real path of Connect started video listening and audio, so only it stops
            // them here.
            if (mMode == ConnectMode.Real)
            {
                BRIRERELServiceManager.Instance.Video.stopListenVideoData(onUpdateTextureData);

                BRIRERELAudioController.Instance().StopPlayAudio();
            }

            // Ends a Connect that is still polling, so it cannot start video or audio after the
            // component is disabled.
            StopAllCoroutines();

            EventMachine.Unregister(CommonEventID.Event_RobotBeHited, OnRobotBehited);
            EventMachine.Unregister(CommonEventID.Event_RobotFire, OnRobotFire);
            EventMachine.Unregister(CommonEventID.Event_RobotInterference, OnRobotInterference);
            EventMachine.Unregister(CommonEventID.Event_RobotHPChange, OnRobotHPChange);
        }

        /// <summary>
        /// These subscriptions live from Awake to OnDestroy rather than per enable, so they survive
        /// the disable that OnEnterBackground causes and can switch the component back on.
        /// </summary>
        private void Awake()
        {
            //注册外部监听系统前后台切换
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground += OnEnterBackground;
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground += OnEnterForeground;

        }

        private void OnDestroy()
        {
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterBackground -= OnEnterBackground;
            BRIRERELControllerManager.Instance().GetNativeController().AppDidEnterForeground -= OnEnterForeground;

            // The camera was attached to the UIViewRoot object, not this one, so it has to be
            // removed explicitly.
            if (mBRIRERELCamera != null)
            {
                Debug.LogWarning("race----->fpvscreen destroy brirerelCamera");
                DestroyImmediate(mBRIRERELCamera);
            }
        }

        private void OnRobotIsConnect(params object[] args)
        {
        
            
                
            // args[0] is the connection state as a bool; it is passed on only when an EffectScreen
            // instance exists.
            if (U3DSingleton<EffectScreen>.Instance != null)
            {
                U3DSingleton<EffectScreen>.Instance.IsConnect = (bool)args[0];
                
            }
            
        }

        private void OnRobotBehited(params object[] args)
        {
            // args[0] is the hit id, passed unchanged to EffectScreen.Hieted.
            int wounId = (int)args[0];
            U3DSingleton<EffectScreen>.Instance.Hieted(wounId);
        }

        private void OnRobotFire(params object[] args)
        {
            U3DSingleton<EffectScreen>.Instance.Fire();
        }

        private void OnRobotInterference(params object[] args)
        {
            mIsInterferance = (bool)args[0];
            
            U3DSingleton<EffectScreen>.Instance.IsInterferance = mIsInterferance;
        }

        /// <summary>
        /// args[0] and args[1] are the old and new HP as floats. Old HP is truncated before the
        /// zero test, so 0.5 counts as zero. A revive such as 0 -&gt; 100 gives the level-3
        /// vibration; a rise while alive such as 40 -&gt; 60 gives level 2; a fall gives none.
        /// </summary>
        private void OnRobotHPChange(params object[] args)
        {
            float oldHP = (float)args[0];
            float newHP = (float)args[1];
            if ((int)oldHP == 0 && newHP > 0)
            {
                HandheldVibrate.CreateVibrateLevel3();
            }
            else if (oldHP > 0 && newHP > 0 && oldHP < newHP)
            {
                HandheldVibrate.CreateVibrateLevel2();
            }

            // The state follows the new HP: zero or below sets the dead state, above zero sets
            // the normal state.
            if (newHP <= 0)
            {
                U3DSingleton<EffectScreen>.Instance.SetStateDead();
            }
            else if (newHP > 0)
            {
                //从死亡中醒来，刷新一次页面状态
                U3DSingleton<EffectScreen>.Instance.SetStateNormal();
            }
        }

        /// <summary>
        /// Real mode waits until Command is non-null, makes sure a camera component exists on
        /// UIViewRoot, then subscribes to raw video bytes and starts audio. Simulated mode waits
        /// for an object tagged VirtualCamera, sizes the GameRenderTexture resource to the image
        /// and routes the camera into it. Both paths end by pulling the current connection value
        /// into OnRobotIsConnect.
        /// </summary>
        private IEnumerator Connect()
        {
            if (mMode == ConnectMode.Real)
            {
                while (BRIRERELServiceManager.Instance.Command == null)  //保证DJIServiceManager创建完成
                {
                    yield return new WaitForSeconds(0.25f);
                }
                
                if (mBRIRERELCamera == null)
                {
                    mBRIRERELCamera = U3DSingleton<UIViewRoot>.Instance.gameObject.GetComponent<BRIRERELCamera>();
                    if (mBRIRERELCamera == null)
                    {
                        mBRIRERELCamera = U3DSingleton<UIViewRoot>.Instance.gameObject.AddComponent<BRIRERELCamera>();
                        Debug.LogWarning("race----->fpvscreen add brirerelCamera");
                    }
                }
                BRIRERELServiceManager.Instance.Video.startListenVideoData(onUpdateTextureData);

                //开始播放语音
                BRIRERELAudioController.Instance().StartPlayAudio();
            }
            else if (mMode == ConnectMode.UnReal)
            {
                GameObject camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                // FindGameObjectWithTag returns null until the tagged object exists, so the search
                // repeats every 0.25 s.
                while (camobj == null)
                {
                    camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                    yield return new WaitForSeconds(0.25f);
                }

                RenderTexture rendertexture = Resources.Load<RenderTexture>("GameRenderTexture");
                // A created RenderTexture cannot be resized, so it is released before its width
                // and height are changed.
                rendertexture.Release();

                Rect rect = mImageTex.GetComponent<RectTransform>().rect;
                // Size follows the image rect, truncated to whole pixels; for example, a 1280.6 x
                // 720.4 rect gives 1280 x 720.
                rendertexture.width = (int)rect.width;
                rendertexture.height = (int)rect.height;

                camobj.GetComponent<Camera>().targetTexture = rendertexture;
                
                // ToInt64 keeps the full native pointer on both 32-bit and 64-bit devices.
                this.onUpdateTexture(rendertexture.GetNativeTexturePtr().ToInt64(), rendertexture.width, rendertexture.height);
            }

            // Pulls the current connection state once, so the effect screen is right even if no
            // change event follows.
            mController.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect);
        }

        /// <summary>
        /// Wraps an existing native texture handle in a Texture2D without uploading pixels. It
        /// shows that texture as a full-size sprite with a bottom-left pivot. The material is saved
        /// before the sprite is set and assigned again afterwards, so the image keeps it.
        /// </summary>
        public void onUpdateTexture(long textureID, int width, int height)
        {
            Texture2D texture2D = Texture2D.CreateExternalTexture(width, height, UnityEngine.TextureFormat.RGB24, false, false, (System.IntPtr)textureID);
            texture2D.wrapMode = TextureWrapMode.MirrorOnce;
            Material material = mImageTex.material;
            mImageTex.sprite = Sprite.Create(texture2D, new Rect(0, 0, (float)texture2D.width, (float)texture2D.height), new Vector2(0f, 0f));
            mImageTex.material = material;
        }

        //真机图传使用
        public void onUpdateTextureData(byte[] buffer)//byte[]格式传入参数
        {
            // The texture and its sprite are built only once; later frames just overwrite the
            // pixels.
            if (mRawVideoTexture == null)
            {
                mRawVideoTexture = new Texture2D(1280, 720, UnityEngine.TextureFormat.RGB24, false);//原始图传画面宽高为16比9
                Material material = mImageTex.material;
                this.mImageTex.sprite = Sprite.Create(mRawVideoTexture, new Rect(0f, 0f, (float)this.mRawVideoTexture.width, (float)this.mRawVideoTexture.height), new Vector2(0f, 0f));
                mImageTex.material = material;
            }
            // One frame for this texture is 1280 x 720 x 3 = 2,764,800 bytes; Apply uploads the
            // loaded bytes to the GPU.
            mRawVideoTexture.LoadRawTextureData(buffer);
            mRawVideoTexture.Apply();
        }

        private void ShowColor(byte[] bytes)
        {
            Debug.LogWarning("RGB[" + bytes[0] + "," + bytes[1] + "," + bytes[2] + "]");
        }

        private void OnEnterBackground()
        {
            Debug.Log("[UC] APP Enter Background！！");
            // Disabling runs OnDisable, which stops video, audio and listeners; OnEnterForeground
            // re-enables the component, which reruns OnEnable and Connect.
            this.enabled = false;
        }

        private void OnEnterForeground()
        {
            Debug.Log("[UC] APP Enter Foreground！！");
            this.enabled = true;
        }
    }
}
