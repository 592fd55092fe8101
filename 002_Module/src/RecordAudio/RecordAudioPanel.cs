/*
 * Records voice clips, keeps the recorded files on disk as a message list, and pushes them to a
 * connected device to play once or in a loop. Holding the record button for 0.2 s starts recording
 * through the record control, and a shorter tap opens the message list. When recording stops, the
 * file is pushed with TransformSoundFile and played with PlaySoundFile, and it is added to the
 * list if the panel is open. Playback state lives in MGlobalAudioItemStatus together with
 * mPlaySoundID: every assignment broadcasts both, OnAudioItemStateChange copies the state onto the
 * matching item, and a device status listener moves it between playing and normal. A separate path
 * reads an Opus packet file on a worker thread, decodes it and plays it on the local AudioSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Base.CONTROL;
using COMMON;
using BRIREREL;
using Concentus.Structs;
using BRIREREL.Foundations;
using Module.MediaLibrary;
using Module.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debuger = BRIREREL.Foundations.Debuger;

namespace RecordAudio
{
    /// <summary>
    /// Awake and InitView use several of the public references below without null checks, so they
    /// must be assigned before the object first activates.
    /// </summary>
    public class RecordAudioPanel : MonoBehaviour
    {
        
        /// <summary>
        /// 打开录音面板按钮
        /// </summary>
        public DragProxy mRecordAudioBtn;
        /// <summary>
        /// 关闭录音面板按钮
        /// </summary>
        public Button mCloseRecordAudioBtn;

        /// <summary>
        /// 播放状态动画控制器
        /// </summary>
        public Animator mAudioPlayAnim;

        /// <summary>
        /// 录音面板
        /// </summary>
        public GameObject mRecordAudioMsgPanel;

        /// <summary>
        /// 引导提示条
        /// </summary>
        public GameObject mRecodeAudioGuideTipsRoot;

        /// <summary>
        /// 引导提示文本
        /// </summary>
        public Text mRecodeAudioGuideTipText;
        
        /// <summary>
        /// 拖动代理器
        /// </summary>
        public DragPopItem mScrollRectDragProxy;
        /// <summary>
        /// scrollview组件
        /// </summary>
        public ScrollRect mScrollRect;

        /// <summary>
        /// 音频播放控制器
        /// </summary>
        public AudioSource mPlayAudioSource;

        /// <summary>
        /// 音频信息循环ScrollView组件
        /// </summary>
        public LoopScrollRect mLoopScrollRect;

        /// <summary>
        /// 记录item信息
        /// </summary>
        private List<RecordAudioItemData> mAudioRecordItemList;

        /// <summary>
        /// 选中下标
        /// </summary>
        private int mSelectItemIndex = -1;

        /// <summary>
        /// 空消息提示
        /// </summary>
        public GameObject mAudioMsgEmptyTips;
        
        /// <summary>
        /// Scrollview背景
        /// </summary>
        public RectTransform mScrollRectBg;

        /// <summary>
        /// 踢除按钮根
        /// </summary>
        public GameObject mPopBtnRoot;

        /// <summary>
        /// 弹出按钮相对位置
        /// </summary>
        public GameObject mPopBtnPosRoot;

        /// <summary>
        /// 录音控制器
        /// </summary>
        public RecordAudioControl mRecordAudioControl;

        /// <summary>
        /// 录音组件控制器
        /// </summary>
        public RecordAudioComponent mRecordAudioComponent;

        /// <summary>
        /// Chosen in Awake by simulator mode. It gates recording in OnPointerDown and supplies the
        /// current page for analytics.
        /// </summary>
        private IControl mControl;

        /// <summary>
        /// Holds the running guide-tip hider so a long press or tap can cancel it early. Only the
        /// most recently started one is kept.
        /// </summary>
        private Coroutine mDelayHideGuideTipsCoroutine;

        /// <summary>
        /// Saved on press and handed to the record control only if the press lasts past the
        /// long-press delay.
        /// </summary>
        private PointerEventData mPressPointerEventData;
        
        /// <summary>
        /// Set by a connected press and cleared by whichever comes first, the long-press timeout or
        /// the release. Its value at release decides between recording and opening the panel.
        /// </summary>
        private bool isStartRecordPress=false;

        /// <summary>
        /// ID of the clip last sent or played on the device. It is broadcast with every status
        /// change and compared against device status reports, so it must be set before the status
        /// is changed.
        /// </summary>
        private uint mPlaySoundID;

        private EAudioItemStatus mGlobalAudioItemStatus;
        
        /// <summary>
        /// Every assignment fires ERecordAudioItemStateChange, even when the value is unchanged.
        /// Each set therefore refreshes all list items and the play animation through
        /// OnAudioItemStateChange.
        /// </summary>
        public EAudioItemStatus MGlobalAudioItemStatus
        {
            get { return mGlobalAudioItemStatus; }
            set
            {
                Debuger.Log("log_ver1.0", new[] { "EAudioItemStatus--------------->" });
                mGlobalAudioItemStatus = value;
                EventMachine.SendEvent(RecordAudioEventID.ERecordAudioItemStateChange,mPlaySoundID,mGlobalAudioItemStatus);
            }
        }

        /// <summary>
        /// Serializes StartDecodeThread runs so two workers do not read files and fill
        /// DecodeAudioList at the same time.
        /// </summary>
        private System.Object Decodelock = new System.Object();

        #region------------循环播放相关------------
        /// <summary>
        /// Decoded PCM frames, each mFrameSize shorts long. StartDecode creates or clears the list,
        /// and the worker thread fills it.
        /// </summary>
        private List<short[]> DecodeAudioList;
        /// <summary>
        /// Watches the local AudioSource and resets the status when playback ends. StopAudioSource
        /// and each new local playback stop the previous watcher first.
        /// </summary>
        private Coroutine mIAudioPlayStatusCheck;
        /// <summary>
        /// Created on the first decode as a 48000 Hz mono decoder and reused for all later files.
        /// </summary>
        private OpusDecoder mOpusDecoder;


        /// <summary>
        /// ParameterizedThreadStart passes a single object, so the file path and the local loop
        /// flag travel together in this bundle.
        /// </summary>
        private class DecodeParam
        {
            public string path;
            public bool mode;

            public DecodeParam(string filename,bool isLoop)
            {
                path = filename;
                mode = isLoop;
            }
        }
        #endregion


        /// <summary>
        /// 960 samples at 48000 Hz is one 20 ms frame. Each decoded packet becomes exactly one such
        /// frame, so 50 packets play for 1 s.
        /// </summary>
        public static int mFrameSize = 960;
        public static int mSamplingRate = 48000;
        public static int mBitRate = 12000;
        public static int mMaxRecordTime = 60;
        /// <summary>
        /// The list holds at most mMaxMsgLength + 1 entries, counting the fixed entry from
        /// InitView. With the default that is 11.
        /// </summary>
        public static int mMaxMsgLength = 10;
        /// <summary>
        /// Every recording sent while the panel is closed uses this one ID instead of the ID parsed
        /// from its file name.
        /// </summary>
        public static uint mConstFileID = 0x00010000;
        
        
        /// <summary>
        /// Runs the setup once: notch offset, event registration, button hooks, list loading, then
        /// the connection and playback-status listeners.
        /// </summary>
        private void Awake()
        {
            //UI界面进行适配
            var anchoredPos = transform.GetComponent<RectTransform>().anchoredPosition;
            // Moves the panel left by the notch height so it clears the notch area.
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPos.x - COMMON.GlobeValue.NotchHeight, anchoredPos.y);
 
            // Each registration here has a matching Unregister in OnDestroy; keep the two lists in
            // step.
            EventMachine.Register(CommonEventID.Event_PlayRecordAudio,ClickPlayRecordAudio);
            EventMachine.Register(CommonEventID.Event_StartRecordAudio,StartRecordAudio);
            EventMachine.Register(CommonEventID.Event_StopRecordAudio,StopRecordAudio);
            EventMachine.Register(RecordAudioEventID.ERecordAudioItemStateChange,OnAudioItemStateChange);
            EventMachine.Register(TutorialEventID.CloseButtonClick, OnCloseButtonClick);

            mRecordAudioBtn.OnPointerDownAction += OnPointerDown;
            mRecordAudioBtn.OnPointerUpAction += OnPointerUp;
            mRecordAudioBtn.OnDragAction += OnDrag;

            mScrollRectDragProxy.OnDragAction += OnDragTest;
            InitView();
            
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator? ConnectMode.UnReal: ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
            // Applies the current connection state once, so the list and status are consistent
            // even if no connection event ever arrives.
            OnRobotConnect(mControl.IsConnect());
            //客户端主动查询
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemPlaySoundStatus, this,
                result =>
                {
                    if (result.Succeeded)
                    {
                        var playResult = result.Value as BRIRERELPlaySoundStatusParamValue;
                        // Only the playing and normal states react to reports; looping and
                        // transferring ignore them. A report for any sound ID other than
                        // mPlaySoundID changes nothing.
                        if (MGlobalAudioItemStatus == EAudioItemStatus.EPlaying)
                        {
                            //当前为播放状态 如果收到播放停止 则改变状态为未播放
                            if (playResult.SoundID == mPlaySoundID && !playResult.IsPlaying)
                            {
                                MGlobalAudioItemStatus = EAudioItemStatus.ENormal;
                            }
                        }
                        else if(MGlobalAudioItemStatus == EAudioItemStatus.ENormal)
                        {
                            // A normal state turns into playing only when the current sound is
                            // reported playing with progress of at least 1.
                            if (playResult.SoundID == mPlaySoundID && playResult.IsPlaying && playResult.PlayProgress>=1)
                            {
                                MGlobalAudioItemStatus = EAudioItemStatus.EPlaying;
                            }
                        }
                    }
                }, true);
        }

        /// <summary>
        /// Rebuilds the list from DataPath + "RecordAudio/", creating the folder on first run, and
        /// resets the panel to its closed state.
        /// </summary>
        private void InitView()
        {
            mAudioRecordItemList=new List<RecordAudioItemData>();
            //获取录音路径信息
            string path = COMMON.Common.DataPath + "RecordAudio/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
             // Adds a fixed entry before the files. GetFileID parses "1_1" to ID 1, so the
             // descending sort keeps it after any entry with a larger ID, and GetTimeFromFileName
             // gives it a length of 1.
             AddItem("1_1");
             string[] files = Directory.GetFiles(path);
             Debuger.Log("log_ver1.0", new[] { "Awake:Length:" + files.Length });
            for (int i = 0; i < files.Length; i++)
            {
                // The check runs on the full path, so a "temp" anywhere in it, folder names
                // included, keeps the file out of the list.
                if (!files[i].Contains("temp"))
                {
                    AddItem(files[i]);   
                }
            }
            
            //关闭面板
            mRecordAudioMsgPanel.SetActive(false);
            mRecordAudioBtn.gameObject.SetActive(true);
            
            //初始化录音组件
            mRecordAudioComponent.Init(mSamplingRate,mBitRate,mFrameSize,mMaxRecordTime);
            mRecordAudioControl.SetAudioPanelShow(false);
            mRecodeAudioGuideTipsRoot.SetActive(false);
        }

        /// <summary>
        /// Hides the pop-up opened by OnLongPressItem while the list is dragged.
        /// </summary>
        private void OnDragTest(PointerEventData eventData)
        {
            mPopBtnRoot.SetActive(false);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_PlayRecordAudio,ClickPlayRecordAudio);
            EventMachine.Unregister(CommonEventID.Event_StartRecordAudio,StartRecordAudio);
            EventMachine.Unregister(CommonEventID.Event_StopRecordAudio,StopRecordAudio);
            EventMachine.Unregister(RecordAudioEventID.ERecordAudioItemStateChange,OnAudioItemStateChange);
            EventMachine.Unregister(TutorialEventID.CloseButtonClick, OnCloseButtonClick);
            
            mRecordAudioBtn.OnPointerDownAction -= OnPointerDown;
            mRecordAudioBtn.OnPointerUpAction -= OnPointerUp;
            mRecordAudioBtn.OnDragAction -= OnDrag;

            mScrollRectDragProxy.OnDragAction -= OnDragTest;
            
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
            // Removes the connection listener added in Awake. The controller is fetched from the
            // factory with the same mode check used there.
            ControllerFactory.GetControl(GlobeValue.IsSimulator? ConnectMode.UnReal: ConnectMode.Real).RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
            // Sends a stop for the last sent or played ID so the device does not keep playing
            // after the panel is gone.
            StopSoundFile(mPlaySoundID);
        }

        /// <summary>
        /// Sets y to pHeight and, like Awake, moves x left by NotchHeight again on every call.
        /// SetPositionHeightOnly changes y alone.
        /// </summary>
        public void SetPositionHeight(int pHeight)
        {
            var anchoredPos = transform.GetComponent<RectTransform>().anchoredPosition;
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPos.x - COMMON.GlobeValue.NotchHeight, pHeight);
        }

        public void SetPositionHeightOnly(int pHeight)
        {
            var anchoredPos = transform.GetComponent<RectTransform>().anchoredPosition;
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPos.x, pHeight);
        }

        //创作课程录音相关
        private void OnCloseButtonClick(params object[] args)
        {
            bool isTip = false;
            Debuger.Log("log_ver1.0", new[] { "...AudioRecordLongPressGuide:" + COMMON.StatisticManager.GetStatisticValue(StatisticType.AudioRecordLongPressGuide) + "...AudioRecordClickGuide:" + COMMON.StatisticManager.GetStatisticValue(StatisticType.AudioRecordClickGuide) });
            // The long-press hint appears only while its statistic is still 0. Counting it here,
            // or in LongPress, makes later calls skip it.
            if (COMMON.StatisticManager.GetStatisticValue(StatisticType.AudioRecordLongPressGuide) == 0)
            {
                COMMON.StatisticManager.Count(StatisticType.AudioRecordLongPressGuide);
                mRecodeAudioGuideTipsRoot.SetActive(true);
                mRecodeAudioGuideTipText.text = COMMON.Languages.GetTextByKey("record_audio_long_press_tips");
                isTip = true;
            }

            if (isTip)
            {
                mDelayHideGuideTipsCoroutine = StartCoroutine(IDelayHideGuideTips());
            }
        }

        private void OnRobotConnect(params object[] args)
        {
            // args[0] is the connection flag. On connect, a stop is sent for the selected item;
            // with no valid selection, GetFileIDByIndex supplies the current time in seconds as
            // the ID.
            if ((bool)args[0])
            {
                StopSoundFile(GetFileIDByIndex(mSelectItemIndex));
            }
            else
            {
                // On disconnect, the status resets, the panel closes and every item is forced back
                // to normal, including the one the setter's broadcast just matched.
                MGlobalAudioItemStatus = EAudioItemStatus.ENormal;
                ClickCloseBtn();
                for (int i = 0, max = mAudioRecordItemList.Count; i < max; ++i)
                {
                    mAudioRecordItemList[i].status = EAudioItemStatus.ENormal;
                }
            }
        }

        private IEnumerator IDelayHideGuideTips()
        {
            // Rebuilds the tip's parent layout at once so the new text is sized before it shows.
            // The tip then hides after 5 s unless the coroutine is stopped first.
            LayoutRebuilder.ForceRebuildLayoutImmediate(mRecodeAudioGuideTipText.transform.parent.GetComponent<RectTransform>());
            yield return new WaitForSeconds(5.0f);
            mRecodeAudioGuideTipsRoot.SetActive(false);
        }

        private void OnAudioItemStateChange(params object[] args)
        {
           // Both arguments come from the MGlobalAudioItemStatus setter: the sound ID and its new
           // status.
           var fileID = (uint)args[0];
           var state = (EAudioItemStatus) args[1];
           for (int i = 0; i < mAudioRecordItemList.Count; i++)
           {
               // Items whose fileID matches take the new state, and all others reset to normal, so
               // at most the matching items show activity.
               if (mAudioRecordItemList[i].fileID==fileID)
               {
                   mAudioRecordItemList[i].status = state;
               }
               else
               {
                   mAudioRecordItemList[i].status = EAudioItemStatus.ENormal;
               }
           }

           if (state == EAudioItemStatus.EPlaying|| state == EAudioItemStatus.EPlayLooping)
           {
               mAudioPlayAnim.gameObject.SetActive(true);
               // Setting the object active is not enough if a parent is inactive. Play is called
               // only when it is active in the hierarchy, because an inactive Animator cannot
               // play.
               if (mAudioPlayAnim.gameObject.activeInHierarchy)
               {
                   mAudioPlayAnim.Play("Playing");
               }
           }
           else
           {
               mAudioPlayAnim.gameObject.SetActive(false);
           }
        }

        #region------------面板显示/隐藏相关-----
        
            private void OnEnable()
            {
                // 进入页面时，初始化播放列表，解决页面刚进入时，播放列表自动下滑的问题
                var loopRect = gameObject.transform.Find("Root/AudioMsgPanel/Left/ScrollView").GetComponent<InitOnStart>();
                // The ScrollView is found by a fixed child path. Renaming or moving that hierarchy
                // makes Find return null, and GetComponent then throws.
                loopRect.totalCount = mAudioRecordItemList.Count;
            }

            private void OnDisable()
            {
                // Leaving the panel stops local playback and every coroutine (press timer, tip
                // hider, playback watcher), clears the press flag and stops any recording.
                StopAudioSource();
                StopAllCoroutines();
                isStartRecordPress = false;
                mRecordAudioControl.StopRecordAudio();
            }
            
        #endregion
        #region------------接口相关-----------
        public void OnPointerDown(PointerEventData eventData)
        {
            // Without a connection, a toast is shown and isStartRecordPress stays false, so the
            // release neither records nor opens the panel.
            if (!mControl.IsConnect())
            {
                COMMON.Toast.MakeMessage(COMMON.Languages.GetTextByKey("single_device_not_connect"), ToastSheme.Warning);
                return;
            }
            mPressPointerEventData = eventData;
            isStartRecordPress = true;
            // Starts the 0.2 s timer that turns a held press into recording.
            StartCoroutine(LongPressBtn());
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            // Cancels the pending long-press timer. This also stops the tip hider and the local
            // playback watcher, since it stops every coroutine on this behaviour.
            StopAllCoroutines();
            // Still true only if released within 0.2 s, so the press counts as a tap.
            if (isStartRecordPress)
            {
                OnClick();
            }

            isStartRecordPress = false;
            // The release is forwarded to the record control in every case, whether the press was
            // a tap or a long press.
            mRecordAudioControl.OnPointerUp(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            mRecordAudioControl.OnDrag(eventData);
        }

        private IEnumerator LongPressBtn()
        {
            yield return new WaitForSeconds(0.2f);
            // The flag is cleared before LongPress so the later release skips OnClick.
            if (isStartRecordPress)
            {
                isStartRecordPress = false;
                LongPress();
            }
        }
        
        private void LongPress()
        {
            // Starts recording by replaying the saved press. Counting the long press stops the
            // first-time hint in OnCloseButtonClick from appearing again.
            mRecordAudioControl.OnPointerDown(mPressPointerEventData);
            // 长按统计
            StatisticManager.Count(StatisticType.AudioRecordLongPressGuide);
            // 长按隐藏引导
            mRecodeAudioGuideTipsRoot.SetActive(false);
            if (mDelayHideGuideTipsCoroutine != null)
            {
                StopCoroutine(mDelayHideGuideTipsCoroutine);
            }
        }

        private void OnClick()
        {
            // Swaps the button for the panel. Counting the click prevents the open-panel hint
            // shown after a send from appearing later.
            mRecordAudioBtn.gameObject.SetActive(false);
            mRecordAudioMsgPanel.SetActive(true);
            mRecordAudioControl.SetAudioPanelShow(true);
            // 点击统计
            StatisticManager.Count(StatisticType.AudioRecordClickGuide);
            // 点击隐藏引导
            mRecodeAudioGuideTipsRoot.SetActive(false);
            // 点击打开面板的时候隐藏提示
            if (mDelayHideGuideTipsCoroutine != null)
            {
                StopCoroutine(mDelayHideGuideTipsCoroutine);
            }

            EventMachine.SendEvent(CommonEventID.Event_RecordAudio_OpenMsgPanel, true);
            if (MGlobalAudioItemStatus==EAudioItemStatus.EPlayLooping)//如果播放状态是循环播放的时候，并打开面板，将滑动列表至 选中对应的Item
            {
                Invoke("RollToLoopItem",0.01f);//因为开启面板时，有动画，直接设置位置，自动设置位置可能会失败，所以选择延迟0.01秒后执行
            }
        }

        public void OnLongPressItem(RecordAudioItem Item)
        {
            // The index stored here is what OnDeleteAudioFile, OnPlayLoopAudio and
            // ClickPlayRecordAudio's toggle checks act on.
            mSelectItemIndex = Item.GetIndex();
            mPopBtnRoot.SetActive(true);
        }

        //删除消息
        public void OnDeleteAudioFile()
        {
            // The file is deleted first, then the list entry at the same index. The index must
            // still point to the long-pressed item; GetFileName returns "0" for an index past the
            // end.
            File.Delete(GetFileName(mSelectItemIndex));
            mAudioRecordItemList.RemoveAt(mSelectItemIndex);
            mLoopScrollRect.totalCount = mAudioRecordItemList.Count;
            mPopBtnRoot.SetActive(false);
            SetToBottom();
        }

        public void OnPlayLoopAudio()
        {
            // Plays the selected file on the device in loop mode, going straight to
            // PlayRecordAudio so ClickPlayRecordAudio's toggle rules are not applied.
            mPopBtnRoot.SetActive(false);
            PlayRecordAudio(GetFileName(mSelectItemIndex),true);
        }

        private void StopAudioSource()
        {
            //正在遍历播放。。
            if (mIAudioPlayStatusCheck!=null)
            {
                StopCoroutine(mIAudioPlayStatusCheck);
                mIAudioPlayStatusCheck = null;
            }

            if (mPlayAudioSource.isPlaying)
            {
                mPlayAudioSource.Stop();
            }
        }
    #endregion
    
    #region-------------飞机相关接口------------
    //录制下文件传输过去
    private void TransformSoundFile(string pFilePath, uint pFileID, Action<bool> pCallBack)
    {
            // Pushes the file at pFilePath to the device under pFileID. The callback receives only
            // whether the action succeeded.
            var val = new BRIRERELFileInfoParamValue();
            val.FilePath = pFilePath;
            val.FileID = pFileID;
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemPushFile,val,
                result =>
                {
                    pCallBack?.Invoke(result.Succeeded);
                });
    }
    //播放对应文件
    private void PlaySoundFile(uint pFileID, bool pIsLoop,Action<bool> pCallBack)
    {
        var val = new BRIRERELPlaySoundCtrlParamValue();
        val.SoundID = pFileID;
        val.PlayMode = BRIRERELPlaySoundMode.PlayFile;
        // Loop mode sends interval 1 with count 0; single mode sends interval 0 with count 1.
        if (pIsLoop)
        {
            val.PlayInterval = 1;
            val.PlayTimes = 0;
        }
        else
        {
            val.PlayInterval = 0;
            val.PlayTimes = 1;
        }
        Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemPlaySound, val,
                result =>
                {
                    pCallBack?.Invoke(result.Succeeded);
                });
    }
    //停止播放
    private void StopSoundFile(uint pFileID)
    {
        var val = new BRIRERELPlaySoundCtrlParamValue();
        val.SoundID = pFileID;
        val.PlayMode = BRIRERELPlaySoundMode.Stop;
        // Uses the same play action in Stop mode and passes no callback, so the result is not
        // observed here.
        Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemPlaySound, val, null);
    }
    #endregion
    
    #region-------------文件路径函数------------
    /// <summary>
    /// 得到对应index的文件名字
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public string GetFileName(int index)
    {
        // An index at or past the end returns "0". A negative index reaches the list indexer,
        // which throws.
        if (index>=mAudioRecordItemList.Count)
        {
            return "0";
        }
        return mAudioRecordItemList[index].fileName;
    }

    /// <summary>
    /// 得到对应index的播放信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public RecordAudioItemData GetRecordAudioItemDataByIndex(int index)
    {
        // Both bounds are checked. An index out of range logs a warning and returns null, so
        // callers must handle null.
        if (index<0||index>=mAudioRecordItemList.Count)
        {
            UnityEngine.Debug.LogWarning("index < 0 || index > totalnum");
            return null;
        }
        
        return mAudioRecordItemList[index];
    }

    //得到显示信息条数
    public int GetRecordItemListCount()
    {
        return mAudioRecordItemList.Count;
    }
    
    // 根据下标，得到文件对应的命令id
    private uint GetFileIDByIndex(int pIndex)
    {
        // An index out of range falls back to the current Unix time in seconds as the ID.
        if (pIndex < 0 || pIndex >= mAudioRecordItemList.Count)
        {
            UnityEngine.Debug.LogWarning("index < 0 || index > totalnum");
            return (uint)BRIRERELHelper.TimeFrom1970InSeconds();
        }

        return mAudioRecordItemList[pIndex].fileID;
    }
    
    //根据文件名，得到文件对应的命令id
    private uint GetFileID(string filePath)
    {
        //统一替换无效字符\\
        var temp = filePath.Replace('\\','/');
        // For example, "C:\a\5383797_2.wav" becomes "5383797_2.wav", and the digits before the
        // underscore give ID 5383797.
        temp = temp.Substring(temp.LastIndexOf('/') + 1);//因为文件是命名为 5383797_2.wav这种的，所以前面的数字分段识别获取
        int tempIndexOf = temp.IndexOf('_');
        uint tempFileID;
            
        //兼容判断
        if (tempIndexOf <= 0 || (tempIndexOf + 1) >= temp.Length)
        {
            tempFileID = (uint)BRIRERELHelper.TimeFrom1970InSeconds();
        }
        else
        {
            // If the prefix is not a valid uint, TryParse leaves the ID at 0.
            uint.TryParse(temp.Substring(0,tempIndexOf), out tempFileID);
        }
        return tempFileID;
    }
    //根据文件名，得到文件对应的时长
    private int GetTimeFromFileName(string filename)
    {
        //统一替换无效字符\\
        var temp = filename.Replace('\\','/');
        int tempIndex = temp.LastIndexOf('/');
        int tempIndex2 = temp.LastIndexOf('.');
        // Strips the folder and extension, so ".../5383797_2.wav" becomes "5383797_2". Without an
        // extension after the last slash, the whole normalized path is searched instead.
        if (tempIndex2 - tempIndex - 1 > 0)
        {
            temp = temp.Substring(tempIndex + 1, tempIndex2 - tempIndex - 1);
        }
        int time = 1;
        //因为文件是命名为 5383797_2.wav这种的，所以前面的数字分段识别获取
        int tempIndexOf = temp.IndexOf('_');

        //兼容判断
        if (tempIndexOf <= 0 || (tempIndexOf + 1) >= temp.Length)
        {
            return time;
        }
        
        // The text after the first underscore is the length, so "5383797_2" gives 2. A non-numeric
        // suffix falls back to 1.
        if (!Int32.TryParse(temp.Substring(tempIndexOf + 1), out time))
        {
            time = 1;
        }

        return time;
    }

    //推送满了10个消息条，最旧的那条消息销毁，声音文件销毁
    private void AddItem(string filePath)
    {
        var fileid = GetFileID(filePath);
        Debuger.Log("log_ver1.0", new[] { "fileID:" + fileid });
        var temp = new RecordAudioItemData(fileid, filePath, EAudioItemStatus.ENormal);
        mAudioRecordItemList.Add(temp);
        // After each add, the whole list is re-sorted by descending ID, and the fixed ID-1 entry
        // stays after any entry with a larger ID.
        mAudioRecordItemList.Sort((s1, s2) => -s1.fileID.CompareTo(s2.fileID));
        //设置面板位置大小
        if (mAudioRecordItemList.Count <= 1)
        {
            // Background heights by count: 1 gives 400, 2 gives 430, 3 gives 530, and 4 or more
            // gives 560; width is always 498.
            mScrollRectBg.sizeDelta = new Vector2(498, 1 * 100 + 300);
        }
        else if (mAudioRecordItemList.Count == 2)
        {
            mScrollRectBg.sizeDelta = new Vector2(498, 1 * 100 + 330);
        }
        else if (mAudioRecordItemList.Count == 3)
        {
            mScrollRectBg.sizeDelta = new Vector2(498, 2 * 100 + 330);
        }
        else
        {
            mScrollRectBg.sizeDelta = new Vector2(498, 2 * 100 + 360);
        }
        // With 11 entries, adding one makes 12, which is more than 11. The entry at index 10, just
        // before the last, is then deleted from disk and from the list.
        if (mAudioRecordItemList.Count > mMaxMsgLength + 1)
        {
            File.Delete(mAudioRecordItemList[mAudioRecordItemList.Count - 2].fileName);
            mAudioRecordItemList.RemoveAt(mAudioRecordItemList.Count -2);
        }
        //回弹效果设置
        if (mAudioRecordItemList.Count > 2)
        {
            // With more than two entries the list bounces at its ends; with fewer it is clamped.
            mLoopScrollRect.movementType = LoopScrollRect.MovementType.Elastic;
        }
        else
        {
            mLoopScrollRect.movementType = LoopScrollRect.MovementType.Clamped;
        }

        mLoopScrollRect.totalCount = mAudioRecordItemList.Count;
    }
    #endregion
    
    #region-------------按钮事件函数------------
    public void ClickCloseBtn()
    {
        // Resets the record control, stops any recording and restores the record button. Both
        // OnRobotConnect and the close button use this method.
        mRecordAudioControl.HideAllRoot();
        mRecordAudioControl.SetAudioPanelShow(false);
        mRecordAudioControl.StopRecordAudio();
        mRecordAudioBtn.gameObject.SetActive(true);
        mRecordAudioMsgPanel.SetActive(false);
        EventMachine.SendEvent(CommonEventID.Event_RecordAudio_OpenMsgPanel,false);
    }
    
    private void SetToBottom()//控制面板显示之后才去设置
    {
        Debuger.Log("log_ver1.0", new[] { "SetToBottom" });
        // Refills from cell 0, the top of the descending list, only while the panel is shown.
        // Callers delay it so the panel has finished opening.
        if (mRecordAudioMsgPanel.activeSelf)
        {
            mLoopScrollRect.RefillCells(0);
        }
    }

    private void RollToLoopItem()
    {
        Debuger.Log("log_ver1.0", new[] { "RollToLoopItem" });
        if (mRecordAudioMsgPanel.activeSelf)
        {
            // Picks a start cell so the selected item is not at the edge. For example, with
            // totalCount 5, index 0 scrolls to 0, index 3 scrolls to 1, and index 2 scrolls to 1.
            if (mSelectItemIndex == 0)
            {
                mLoopScrollRect.SrollToCell(mSelectItemIndex, 100000);
            }
            else if(mSelectItemIndex == mLoopScrollRect.totalCount-2)
            {
                mLoopScrollRect.SrollToCell(mSelectItemIndex-2, 100000);
            }
            else
            {
                mLoopScrollRect.SrollToCell(mSelectItemIndex-1, 100000);
            }
        }
    }
    #endregion
    
    #region-------------功能事件------------
    
    /// <summary>
    /// 开始录制事件
    /// </summary>
    /// <param name="args"></param>
    private void StartRecordAudio(params object[] args)
    {
        // Starting a new recording stops any local playback.
        StopAudioSource();
    }

    /// <summary>
    /// 录音停止事件
    /// </summary>
    /// <param name="args"></param>
    private void StopRecordAudio(params object[] args)
    {
        // args[0] is the stop reason. For normal and max-length stops, args[1] is the recorded
        // file path.
        EAudioRecordStop audioRecordStop = (EAudioRecordStop) args[0];
        //正常录制
        if (audioRecordStop == EAudioRecordStop.ENormalRecordStop || audioRecordStop == EAudioRecordStop.EMaxRecordStop)
        {
            var filename = (string) args[1];
            Dictionary<string, String> dict = new Dictionary<string, string>();

            // The analytics payload records the page, whether recording started inside the panel,
            // and the length parsed from the file name.
            dict.Add("type",mControl.GetCurrState() == BRIRERELAppPage.Solo ? "solo" : "battle");
            dict.Add("label",mRecordAudioMsgPanel.activeSelf ? "start_record_in_panel" : "start_record_direct");
            dict.Add("data",GetTimeFromFileName(filename).ToString());

            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict,"rm_app_record_audio",dict);
            
            MGlobalAudioItemStatus = EAudioItemStatus.ETransing;
            
            var fileid = GetFileID(filename);
            
            //只是发送时，传输文件的fileid相同，解决，删除其中一个会删除另外一个的bug
            if (mRecordAudioMsgPanel.activeSelf)
            {
                mRecordAudioControl.ShowTransMask(true);
            }
            else
            {
                fileid = mConstFileID;
                mRecordAudioControl.ShowTransTipsRoot(true);
            }

            // Set before any callback so later broadcasts and device reports refer to this send.
            mPlaySoundID = fileid;
            TransformSoundFile( filename, fileid, (isTransSucceded =>
            {
                Debuger.Log("log_ver1.0", new[] { "传输返回:" + isTransSucceded });
                //因为在面板里，所以文件要保存
                if (mRecordAudioMsgPanel.activeSelf)
                {
                        //加入Message
                        AddItem(filename);
                        Invoke("SetToBottom",0.05f);
                }
                else
                {
                    //如果面板没开，只发送，文件删除。节省
                    File.Delete(filename);
                }

                if (isTransSucceded)
                {
                    //发送播放
                    PlaySoundFile(fileid, false, (isPlaySucceded =>
                                {
                                    // Both transfer indicators are hidden whatever the play
                                    // result. The final status is playing with a vibration on
                                    // success, or normal on failure.
                                    MGlobalAudioItemStatus=EAudioItemStatus.EPlaying;
                                    mRecordAudioControl.ShowTransTipsRoot(false);
                                    mRecordAudioControl.ShowTransMask(false);
                                    //播放成功翻转，播放失败回滚
                                    Debuger.Log("log_ver1.0", new[] { "播放返回:" + isPlaySucceded });
                                    if (isPlaySucceded)
                                    {
                                        MGlobalAudioItemStatus =EAudioItemStatus.EPlaying;
                                        // 发送录制的时候手机震动
                                        HandheldVibrate.CreateVibrateLevel1();
                                    }
                                    else
                                    {
                                        MGlobalAudioItemStatus =EAudioItemStatus.ENormal;
                                    }
                                }
                                
                    ));
                    
                }
                else
                {
                    mRecordAudioControl.ShowTransTipsRoot(false);
                    mRecordAudioControl.ShowTransMask(false);
                    // A failed push hides the indicators, resets the status and shows the
                    // send-failure toast; play is not attempted.
                    MGlobalAudioItemStatus =EAudioItemStatus.ENormal;
                    //flash:发送失败
                    Toast.MakeMessage(COMMON.Languages.GetTextByKey("record_audio_send_fail"), ToastSheme.Warning);
                }
                    
                // The open-panel hint appears after the first completed send, whether it succeeded
                // or not, and counting it makes it show only once.
                if (COMMON.StatisticManager.GetStatisticValue(StatisticType.AudioRecordClickGuide) == 0)
                {
                        //统计播放
                        COMMON.StatisticManager.Count(StatisticType.AudioRecordClickGuide);
                        mRecodeAudioGuideTipsRoot.SetActive(true);
                        mRecodeAudioGuideTipText.text = COMMON.Languages.GetTextByKey("record_audio_open_panel_tips");
                        mDelayHideGuideTipsCoroutine = StartCoroutine(IDelayHideGuideTips());
                }
            }
            ));
        }
        else
        {
            Debuger.Log("log_ver1.0", new[] { "取消录制" });
            // Other stop reasons are only logged; only a cancel shows the length-limit toast.
            if (audioRecordStop == EAudioRecordStop.ECancelRecordStop)
            {
                //录制取消
                Toast.MakeMessage(COMMON.Languages.GetTextByKey("record_audio_length_limit"), ToastSheme.Warning);
            }
        }
    }

    /// <summary>
    /// 播放对应录音
    /// </summary>
    /// <param name="args"></param>
    private void ClickPlayRecordAudio(params object[] args)
    {
        // args[0] is the list index and args[1] the loop flag.
        var index = (int)args[0];
        bool isLoop = (bool)args[1];
        
        StopAudioSource();
        
        // Tapping the same item again stops it: a single request stops a single playback, and a
        // loop request stops a looping one. Every other combination starts playback.
        if (index==mSelectItemIndex&&MGlobalAudioItemStatus == EAudioItemStatus.EPlaying && !isLoop)//正在播放
        {
            //停止播放
            Debuger.Log("log_ver1.0", new[] { "停止播放" });
            MGlobalAudioItemStatus =EAudioItemStatus.ENormal;
            StopSoundFile(GetFileIDByIndex(index));
            return;
        }else if (index==mSelectItemIndex&&MGlobalAudioItemStatus == EAudioItemStatus.EPlayLooping)
        {
            if (isLoop)//循环状态点击单独状态 停止播放
            {
                Debuger.Log("log_ver1.0", new[] { "停止播放" });
                MGlobalAudioItemStatus =EAudioItemStatus.ENormal;
                StopSoundFile(GetFileIDByIndex(index));
                return;
            }
        }
        
        // 统计单条播放
        Dictionary<string, String> dict = new Dictionary<string, string>();

        dict.Add("type",mControl.GetCurrState() == BRIRERELAppPage.Solo ? "solo" : "battle");
        dict.Add("label","start_play_in_list");
        dict.Add("data",GetTimeFromFileName(GetFileName(index)).ToString());

        EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_record_audio",dict);
        
        dict = new Dictionary<string, string>();
        dict.Add("type", isLoop ? "loopPlay" : "singlePlay");
        EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_record_audio_play",dict);
        // The selection changes only when playback actually starts.
        mSelectItemIndex=index;
        PlayRecordAudio(GetFileName(index),isLoop);
    }

    private void PlayRecordAudio(string filename, bool isLoop)
    {
        // Empty names are ignored. GetFileName returns "0" rather than empty for an index past the
        // end, so that case continues with ID 0.
        if (string.IsNullOrEmpty(filename))
        {
            return;
        }

        StopAudioSource();
        var fileid = GetFileID(filename);
        // Set before the status so the broadcast and device reports match this file.
        mPlaySoundID = fileid;
        //单次播放直接设置状态
        MGlobalAudioItemStatus = EAudioItemStatus.ENormal;
        PlaySoundFile(fileid, isLoop, isPlaySucceded =>
        {
            Debuger.Log("log_ver1.0", new[] { "播放返回:" + isPlaySucceded });
            if (isPlaySucceded)
            {
                //播放成功
                if (isLoop)
                {
                    MGlobalAudioItemStatus =EAudioItemStatus.EPlayLooping;
                }
                else
                {
                    MGlobalAudioItemStatus =EAudioItemStatus.EPlaying;
                }
                                    
            }
            else
            {
                // The device is first asked to play the ID directly. Only if that fails is the
                // file pushed, with the mask shown, and play requested a second time.
                MGlobalAudioItemStatus = EAudioItemStatus.ETransing;
                mRecordAudioControl.ShowTransMask(true);

                TransformSoundFile(filename,fileid,
                    isTransSucceded =>
                    {
                        Debuger.Log("log_ver1.0", new[] { "传输返回:" + isTransSucceded });
                        if (isTransSucceded)
                        {
                            //发送播放
                            PlaySoundFile(fileid,isLoop,
                                isPlaySucceded2 =>
                                {
                                                            
                                    // The mask is hidden whatever the second play result. The
                                    // status becomes looping or playing on success, or normal on
                                    // failure.
                                    mRecordAudioControl.ShowTransMask(false);
                                    //播放成功翻转，播放失败回滚
                                    Debuger.Log("log_ver1.0", new[] { "播放返回:" + isPlaySucceded2 });
                                    if (isPlaySucceded2)
                                    {
                                        //播放成功
                                        if (isLoop)
                                        {
                                            MGlobalAudioItemStatus =EAudioItemStatus.EPlayLooping;
                                        }
                                        else
                                        {
                                            MGlobalAudioItemStatus =EAudioItemStatus.EPlaying;
                                        }
                                    }
                                    else
                                    {
                                        MGlobalAudioItemStatus = EAudioItemStatus.ENormal;
                                    }
                                });
                                
                        }
                        else
                        {
                            //flash:传输失败
                            Toast.MakeMessage(COMMON.Languages.GetTextByKey("record_audio_send_fail"),ToastSheme.Warning);
                            // A failed push hides the mask, resets the status and shows the
                            // send-failure toast.
                            mRecordAudioControl.ShowTransMask(false);
                            MGlobalAudioItemStatus =EAudioItemStatus.ENormal;
                        }
                    });
            }
        });
    }


    private void StartDecode(string filename,bool isLoop = false)
    {
        Debuger.Log("log_ver1.0", new[] { "StartDecode" });
        // The shared frame list is created or emptied here, before the worker starts filling it.
        if (DecodeAudioList == null)
        {
            DecodeAudioList = new List<short[]>() { };
        }
        else
        {
            DecodeAudioList.Clear();
        }
    
        // Returns immediately. Playback begins later on the main thread once the worker has
        // decoded the whole file.
        Thread Mthread = new Thread(new ParameterizedThreadStart(StartDecodeThread));
        Mthread.Start(new DecodeParam(filename,isLoop));
    }

    private IEnumerator AudioSourcePlayingChecke()
    {
        //音效箱停止再次设置状态
        yield return null;//需要延迟一帧，因为Unity音频是异步
        // Polls at each frame end until the AudioSource stops. A looping clip never stops on its
        // own, so only StopAudioSource or the next local playback ends this watcher.
        while (mPlayAudioSource.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        //播放结束
        MGlobalAudioItemStatus = EAudioItemStatus.ENormal;
    }
    
    private void DecodeOnFrame(byte[] compressedPacket,int lenght)
    {
        //解码
        if (mOpusDecoder == null)
        {
            // Mono at mSamplingRate, matching the single channel of the clip built later.
            mOpusDecoder = new OpusDecoder(mSamplingRate, 1);
        }
        // Each frame is always mFrameSize shorts. If the decoder outputs fewer samples, the rest
        // of the frame stays zero.
        var tempchar = new short[mFrameSize];//音频字符

        mOpusDecoder.Decode(compressedPacket, 0, lenght, tempchar, 0, mFrameSize, false);

        DecodeAudioList.Add(tempchar);
    }

    private void StartDecodeThread(System.Object oroccess)
    {
        var proccess = oroccess as DecodeParam;
        
        lock (Decodelock)
        {
            List<byte[]> byteList = new List<byte[]>();
            // Expected layout is repeated [2-byte length][packet]. Reading stops when a length
            // read returns fewer than 2 bytes or nothing.
            FileStream fs = new FileStream(proccess.path, FileMode.Open);
            byte[] minLength = new byte[2];
            int minLenght = fs.Read(minLength, 0, 2);
            do
            {
                if (minLenght != 2)
                {
                    break;
                }

                // The byte order must match how RecordAudioComponent wrote the length.
                minLenght = RecordAudioComponent.BytesToShort(minLength);
                
                byte[] compressPacket = new byte[minLenght];//2~minLenght为数据

                // A short read keeps the full-size packet array, so the missing tail stays zero.
                minLenght = fs.Read(compressPacket, 0, minLenght);
                
                byteList.Add(compressPacket);
                       
                //读取下一段数据长度
                minLenght = fs.Read(minLength, 0, 2);
                       
            } while (minLenght > 0);
                    
            fs.Close();
            
            foreach (var compressedPacket in byteList)
            {
                DecodeOnFrame(compressedPacket,compressedPacket.Length);
            }
            
            // An empty file, or one with no complete length prefix, yields no frames. A toast is
            // then shown on the main thread and nothing plays.
            if (DecodeAudioList.Count <= 0)
            {
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                {
                    Toast.MakeMessage("文件解析错误", ToastSheme.Warning);
                });
                return;
            }
            // One slot per frame, for example 50 frames give 48000 floats, which is 1 s at 48000
            // Hz.
            float[] clipdata = new float[mFrameSize * DecodeAudioList.Count];

            var tempMframeSize = mFrameSize;
            float[] temp = new float[tempMframeSize];
            for (int i = 0; i < DecodeAudioList.Count; i++)
            {
                //转换为float[-1~1]
                RecordAudioComponent.ShortArrayToFloatArray(DecodeAudioList[i],(uint)DecodeAudioList[i].Length,ref temp);
                // Each frame is converted into the same reused buffer, then copied into its slot
                // at i * mFrameSize.
                Array.Copy (temp, 0, clipdata, i*mFrameSize, tempMframeSize);
            }
            
            // Unity objects may only be created and used on the main thread, so clip creation and
            // playback are dispatched there.
            MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
            {
                //播放对应下标
                var tempAudio = AudioClip.Create("temp", clipdata.Length, 1, mSamplingRate, false);
                //导入数据
                tempAudio.SetData(clipdata, 0);
                //播放
                mPlayAudioSource.clip = tempAudio;
                // A loop request makes the local clip repeat until StopAudioSource stops it.
                mPlayAudioSource.loop = proccess.mode;
                mPlayAudioSource.Play();

                // Stops any earlier watcher so only one resets the status.
                if (mIAudioPlayStatusCheck!=null)
                {
                    StopCoroutine(mIAudioPlayStatusCheck);
                    mIAudioPlayStatusCheck = null;
                }
                //注意顺序 这里先设置成可播放状态，因为解码线程和loopscroll线程速度不一致，可能先执行item centercell
                //所有循环item的状态设置完成后有才检测是否是真正播放中
                //这样能避免循环状态跳转到单次状态的过程
                MGlobalAudioItemStatus = EAudioItemStatus.EPlaying;
                mIAudioPlayStatusCheck = StartCoroutine(AudioSourcePlayingChecke());
            });
        }
    }
    #endregion
    }
}
