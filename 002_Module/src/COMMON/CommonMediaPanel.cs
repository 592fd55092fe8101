/*
 * Drives a media control panel for a connected robot camera, with record, stop, photo and voice
 * buttons. Awake finds the child buttons, loads sprites and sounds, and subscribes to controller
 * keys and global events; OnDestroy removes the same subscriptions. Controller callbacks write the
 * connection, camera, SD card and capture flags, and the SetXButtonStatus helpers turn those flags
 * into sprites and warning badges. Click handlers check the flags before calling the controller
 * and broadcasting an event, while OnIsRobotRecording keeps isRecording in step with what the
 * robot reports. After a stop or a photo, both capture buttons stay grey until IHideLoadingImage
 * restores them two seconds later.
 */
using System.Collections;
using BRIREREL;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using BRIREREL.Robot.Advance;
using UnityEngine;
using UnityEngine.UI;


namespace COMMON
{
    /// <summary>
    /// Every click handler and SetXButtonStatus call decides from the cached flags below, which
    /// change only when a controller or event callback runs.
    /// </summary>
    public class CommonMediaPanel : MonoBehaviour
    {
        /// <summary>
        /// Chosen once in Awake, in simulated or real mode, and used for all commands and key
        /// subscriptions; every use outside Awake is null-checked.
        /// </summary>
        private Base.CONTROL.IControl mController;

        /// <summary>
        /// The panel's own view of whether recording is active: set by a start click or a robot
        /// recording report, and cleared by a stop click, the background event, destroy, or a robot
        /// stop report.
        /// </summary>
        private bool isRecording = false;

        /// <summary>
        /// Starts true, so the camera counts as present until the camera key reports otherwise.
        /// </summary>
        private bool isCameraInsert = true;

        /// <summary>
        /// Last recording value reported by the robot; lets a later false report be recognised as
        /// the end of a recording the panel knows about.
        /// </summary>
        private bool isRobotRecording = false;

        /// <summary>
        /// Set only from the shooting-photo key; while it is true, a photo click is refused.
        /// </summary>
        private bool isShootingPhoto = false;

        private bool isRobotConnect = false;

        /// <summary>
        /// Starts false, so CanTakePhoto stays false until the card key reports an inserted card.
        /// </summary>
        private bool isSDCardInsert = false;

        private bool isSDCardError = false;

        /// <summary>
        /// Mirrors the robot's sound-enabled key; the voice click sends the opposite value, so the
        /// toggle direction depends on the last report received.
        /// </summary>
        private bool isVoiceON;

        /// <summary>
        /// Both counters start at 100, so isSDCardFull is false until the controller reports real
        /// values.
        /// </summary>
        private long availablePhotoCount = 100;

        private long availableRecordingTimeInSeconds = 100;

        /// <summary>
        /// Full when either resource is used up. For example, 0 photos left with 3600 s of
        /// recording still counts as full, which also disables the photo button.
        /// </summary>
        private bool isSDCardFull { get => availableRecordingTimeInSeconds <= 0L || availablePhotoCount <= 0L; }
        /// <summary>
        /// Taking a photo needs all five conditions. Starting a recording strictly needs only the
        /// first two and treats the card states as warnings.
        /// </summary>
        private bool CanTakePhoto { get => isRobotConnect && isCameraInsert && isSDCardInsert && !isSDCardFull && !isSDCardError; }
        private int voiceVolume;

        private Button StartRecordButton;

        private Button StopRecordButton;

        private Text RecordingTimeText;

        private Button TakePhotoButton;

        private Button VoiceButton;

        private Animator _animator;

        /// <summary>
        /// These names must match state names in the panel's Animator, because Play looks states up
        /// by name.
        /// </summary>
        private const string RecordStartAnimName = "RecordStartAnim";
        private const string RecordStopAnimName = "RecordStopAnim";
        private const string TakePhotoAnimName = "TakePhotoAnim";

        /// <summary>
        /// Each button has a disabled and a normal sprite, chosen by SetXButtonStatus(false) or
        /// (true); voice also has an off sprite for connected but muted.
        /// </summary>
        private Sprite disableRecordButtonSprite;
        private Sprite disableTakePhotoButtonSprite;
        private Sprite offVoiceButtonSprite;
        private Sprite disableVoiceButtonSprite;

        private Sprite normalRecordButtonSprite;
        private Sprite normalTakePhotoButtonSprite;
        private Sprite normalVoiceButtonSprite;
        /// <summary>
        /// Short cues played at audioPlayPos; each play site checks for null, so a missing clip
        /// only silences that cue.
        /// </summary>
        private AudioClip photoShoot;
        private AudioClip videoRecordstart;
        private AudioClip videoRecordsend;

        /// <summary>
        /// World position of the UIViewRoot object, captured once in Awake; PlayClipAtPoint creates
        /// a temporary audio source there.
        /// </summary>
        private Vector3 audioPlayPos;

        /// <summary>
        /// Awake throws if any named child or UIViewRoot is missing, because Find returns null
        /// before GetComponent or transform is used on the result.
        /// </summary>
        private void Awake()
        {
            var connectMode = GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real;
            mController = Base.CONTROL.ControllerFactory.GetControl(connectMode);
            // Paths are relative to this transform; the time text is a child of the stop button.
            StartRecordButton = transform.Find("StartRecordButton").GetComponent<Button>();
            StopRecordButton = transform.Find("StopRecordButton").GetComponent<Button>();
            TakePhotoButton = transform.Find("TakePhotoButton").GetComponent<Button>();
            VoiceButton = transform.Find("VoiceButton").GetComponent<Button>();
            RecordingTimeText = transform.Find("StopRecordButton/TimeText").GetComponent<Text>();
            _animator = transform.GetComponent<Animator>();
            StartRecordButton.onClick.AddListener(OnStartRecordButtonClick);
            StopRecordButton.onClick.AddListener(OnStopRecordButtonCLick);
            TakePhotoButton.onClick.AddListener(OnTakePhotoButtonCLick);
            VoiceButton.onClick.AddListener(OnVoiceButtonClick);

            // Resources.Load returns null for a missing path, and these sprites are assigned
            // without a check, so a missing one leaves the Image without a sprite.
            disableRecordButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Video_Disable");
            disableTakePhotoButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Photo_disable");
            offVoiceButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Voice_off");
            disableVoiceButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Voice_Disable");

            normalRecordButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Video_nor");
            normalTakePhotoButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Photo_nor");
            normalVoiceButtonSprite = Resources.Load<Sprite>("UIs/MediaUIs/ic_FPV_Voice_on");

            //加载音频***
            photoShoot = Resources.Load<AudioClip>("Audios/common_takephoto");
            videoRecordstart = Resources.Load<AudioClip>("Audios/common_record_start");
            videoRecordsend = Resources.Load<AudioClip>("Audios/common_record_end");
            audioPlayPos = GameObject.Find("UIViewRoot").transform.position;
            // Global events carry their data in the args array: the background event sends a bool,
            // and the time update sends a millisecond count as ulong.
            EventMachine.Register(CommonEventID.EventID_InBackground, OnInBackGround);
            EventMachine.Register(CommonEventID.Event_FetchThumbnailSuceed, OnFetchThunailSuceed);
            EventMachine.Register(CommonEventID.Event_RecordVideoTimeUpdate, OnRecordingTimeUpdate);
            // Each key is registered with this panel as owner; OnDestroy removes the same key,
            // handler and owner triples.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsRobotConenct, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraConnection, OnIsCameraInsert, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, OnIsSDCardInsert, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraSDCardHasError, OnIsSDCardError, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, OnAvailablePhotoCount, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, OnAvailableRecordingTimeInSeconds, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraIsShootingPhoto, OnIsShootingPhoto, this);
            mController.AddListener(BRIRERELKeys.BRIRERELCameraIsRecording, OnIsRobotRecording, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, OnRobomasterSystemSoundEnabled, this);
            // Runs the connection handler once with the current state, so the buttons match the
            // robot before any change event arrives; the other flags keep their defaults until
            // their keys fire.
            OnIsRobotConenct(mController.IsConnect());
            // The Display/Audio setting drives the local audio switch now and on every later
            // change; the voice click writes this same setting.
            Base.TOOL.IDataNode node = SettingManager.GetSettingData("Display", "Audio");
            BRIRERELAudioController.Instance().SettingAudioSwitch(node.GetValue<bool>());
            node.StartListener((obj) => { BRIRERELAudioController.Instance().SettingAudioSwitch((bool)obj); });
        }

        /// <summary>
        /// Stops recording through the local album controller when the panel thinks it is
        /// recording; it does not clear isRecording or update the UI.
        /// </summary>
        private void onAppEnterBackground()
        {
            Debuger.Log("log_ver1.0", "ALBUM: onAppEnterBackground");
            if (isRecording) // 转为后台模式时，若当前正在录像则停止录像
            {
                BRIRERELControllerManager.Instance().GetLocalAlbumController().StopRecording();
            }
        }

        /// <summary>
        /// Stops an active recording before dropping the controller subscriptions, then removes the
        /// three global events registered in Awake.
        /// </summary>
        private void OnDestroy()
        {
            // Only an active recording is stopped; an idle panel sends no stop command.
            if (isRecording)
            {
                if (mController != null)
                {
                    mController.StopRecordVideo();
                }
                isRecording = false;
                isRobotRecording = false;
            }
            if (mController != null)
            {
                mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsRobotConenct, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraConnection, OnIsCameraInsert, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, OnIsSDCardInsert, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardHasError, OnIsSDCardError, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, OnAvailablePhotoCount, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, OnAvailableRecordingTimeInSeconds, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraIsShootingPhoto, OnIsShootingPhoto, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELCameraIsRecording, OnIsRobotRecording, this);
                mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, OnRobomasterSystemSoundEnabled, this);
            }
            EventMachine.Unregister(CommonEventID.EventID_InBackground, OnInBackGround);
            EventMachine.Unregister(CommonEventID.Event_FetchThumbnailSuceed, OnFetchThunailSuceed);
            EventMachine.Unregister(CommonEventID.Event_RecordVideoTimeUpdate, OnRecordingTimeUpdate);
        }

        /// <summary>
        /// Only three cases block a start: already recording, no robot, or no camera. A card error,
        /// missing card or full card only raises a warning toast, and recording still starts.
        /// </summary>
        private void OnStartRecordButtonClick()
        {

            if (isRecording)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_starting_record"), ToastSheme.Error);
                return;
            }
            // Connection and camera failures show a blocking prompt and hide the record warning
            // badge until the next SetRecordButtonStatus call sets it again.
            if (!isRobotConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_popup_device_not_connect"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetRecordWarningImageStatus(false);
                return;
            }

            if (!isCameraInsert)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_popup_device_camera_not_connect"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetRecordWarningImageStatus(false);
                return;
            }
            if (isSDCardError)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_error"), ToastSheme.Warning);
            }
            // A missing card is checked before fullness, so a missing card is never also reported
            // as full; an error toast can appear together with either.
            if (!isSDCardInsert)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_not_connect"), ToastSheme.Warning);
            }
            else if (isSDCardFull)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_not_vulom"), ToastSheme.Warning);
            }
            // The flag is set before the controller call, so a robot recording report that arrives
            // afterwards skips the start branch of OnIsRobotRecording instead of starting again.
            isRecording = true;
            // Resets the timer to 00:00; OnRecordingTimeUpdate overwrites it as progress events
            // arrive.
            if (RecordingTimeText != null)
            {
                RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", 0, 0);
            }
            if (mController != null)
            {
                mController.StartRecordVideo();
            }
            EventMachine.SendEvent(CommonEventID.Event_RobotRecordVideo, true);

            if (_animator != null)
            {
                _animator.Play(RecordStartAnimName);
            }
            if (videoRecordstart != null)
            {
                AudioSource.PlayClipAtPoint(videoRecordstart, audioPlayPos);
            }
        }

        /// <summary>
        /// Stops recording, greys both capture buttons and shows the video overlay;
        /// IHideLoadingImage restores them after two seconds. The disconnect and camera-loss
        /// handlers also call this, so it runs with no precondition checks.
        /// </summary>
        private void OnStopRecordButtonCLick()
        {
            isRecording = false;
            if (RecordingTimeText != null)
            {
                RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", 0, 0);
            }
            if (mController != null)
            {
                mController.StopRecordVideo();
            }
            if (_animator != null)
            {
                _animator.Play(RecordStopAnimName);
            }
            if (TakePhotoButton != null && StartRecordButton != null)
            {
                TakePhotoButton.interactable = false;
                StartRecordButton.interactable = false;
                TakePhotoButton.GetComponent<Image>().color = Color.gray;
                StartRecordButton.GetComponent<Image>().color = Color.gray;
            }
            if (transform.Find("ShootingVideoImage") != null)
            {
                transform.Find("ShootingVideoImage").gameObject.SetActive(true);
            }
            if (videoRecordsend != null)
            {
                AudioSource.PlayClipAtPoint(videoRecordsend, audioPlayPos);
            }
            // Coroutines can only start on an active object; if the panel is inactive, the buttons
            // stay grey and non-interactable until a later call starts the coroutine.
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                StopCoroutine(IHideLoadingImage());
                StartCoroutine(IHideLoadingImage());
            }
        }

        /// <summary>
        /// Every check here blocks, in order: recording, already shooting, robot, camera, card
        /// error, card missing, card full. The first check that fails shows its message and
        /// returns, and the device and card cases also hide the photo warning badge.
        /// </summary>
        private void OnTakePhotoButtonCLick()
        {
            if (isRecording)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_starting_record_not_photo"), ToastSheme.Error);
                return;
            }
            if (isShootingPhoto)
            {
                Toast.MakeMessage(Languages.GetTextByKey("media_toast_starting_record_photo"), ToastSheme.Error);
                return;
            }
            if (!isRobotConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_popup_device_not_connect"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetPhotoWarningImageStatus(false);
                return;
            }
            if (!isCameraInsert)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_toast_no_camera_photo"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetPhotoWarningImageStatus(false);
                return;
            }
            if (isSDCardError)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_toast_sdcard_error_photo"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetPhotoWarningImageStatus(false);
                return;
            }
            if (!isSDCardInsert)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_toast_sdcard_not_connect_photo"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetPhotoWarningImageStatus(false);
                return;
            }
            if (isSDCardFull)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_toast_sdcard_not_vulom_photo"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetPhotoWarningImageStatus(false);
                return;
            }
            // The busy state, animation and overlay come later from the shooting-photo key, not
            // from this click.
            if (mController != null)
            {
                mController.TakePhoto();
            }
            EventMachine.SendEvent(CommonEventID.Event_RobotTakePhoto);
            if (photoShoot != null)
            {
                AudioSource.PlayClipAtPoint(photoShoot, audioPlayPos);
            }
        }

        /// <summary>
        /// Toggles the robot's sound by sending the opposite of isVoiceON; the flag and icon change
        /// only when the sound-enabled key reports back.
        /// </summary>
        private void OnVoiceButtonClick()
        {
            if (!isRobotConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("media_popup_device_not_connect"), null, Languages.GetTextByKey("common_popup_normal"), "");
                SetVoiceWarningImageStatus(false);
                return;
            }
            if (isVoiceON)
            {
                if (mController != null)
                {
                    mController.SendAudio(false);
                }
                EventMachine.SendEvent(CommonEventID.Event_RobotVoice, false);
                // The choice is also saved in the Display/Audio setting read in Awake.
                SettingManager.SetValue(false, "Display", "Audio");
            }
            else
            {
                if (mController != null)
                {
                    mController.SendAudio(true);
                }
                EventMachine.SendEvent(CommonEventID.Event_RobotVoice, true);
                SettingManager.SetValue(true, "Display", "Audio");
            }
        }
        //监听飞机是否连接**********
        private void OnIsRobotConenct(params object[] args)
        {
            // args[0] must be a boxed bool; any other type throws InvalidCastException here, as in
            // the other key handlers.
            isRobotConnect = (bool)args[0];
            Debuger.Log("log_ver1.0", "media------>OnIsRobotConenct:" + isRobotConnect.ToString());
            // On disconnect, all three buttons are disabled and an active recording is stopped
            // through the stop-click path, which also greys the buttons for two seconds.
            if (!isRobotConnect)
            {
                SetRecordButtonStatus(false);
                SetTakePhotoButtonStatus(false);
                SetVoiceButtonStatus(false);
                if (isRecording)
                {
                    Toast.MakeMessage(Languages.GetTextByKey("media_toast_stop_connnect"), ToastSheme.Warning);
                    OnStopRecordButtonCLick();
                }
            }
            else
            {
                // On connect, voice is always enabled, photo only when every CanTakePhoto
                // condition holds, and record whenever the camera is present, whatever the card
                // state. If CanTakePhoto is false, the photo sprite is left as it was.
                SetVoiceButtonStatus(true);
                if (CanTakePhoto)
                {
                    SetTakePhotoButtonStatus(true);
                }
                if (isCameraInsert)
                {
                    SetRecordButtonStatus(true);
                }
                else
                {
                    SetRecordButtonStatus(false);
                }
            }
        }

        //监听相机是否存在*****
        private void OnIsCameraInsert(params object[] args)
        {
            // Camera loss disables both capture buttons; an active recording is stopped here only
            // while the robot is still connected, because a disconnect has its own stop path.
            isCameraInsert = (bool)args[0];
            Debuger.Log("log_ver1.0", "media------>OnIsCameraInsert:" + isCameraInsert.ToString());
            if (!isCameraInsert)
            {
                SetRecordButtonStatus(false);
                SetTakePhotoButtonStatus(false);
                if (isRecording && isRobotConnect)
                {
                    Toast.MakeMessage(Languages.GetTextByKey("media_toast_stop_record_camera_error"), ToastSheme.Warning);
                    OnStopRecordButtonCLick();
                }
            }
            else
            {
                // When the camera returns, record needs only the robot connection, while photo
                // rechecks all five CanTakePhoto conditions.
                if (CanTakePhoto)
                {
                    SetTakePhotoButtonStatus(true);
                }
                if (isRobotConnect)
                {
                    SetRecordButtonStatus(true);
                }
            }
        }

        //监听SD卡是否插入*****
        private void OnIsSDCardInsert(params object[] args)
        {
            // Card presence affects only the photo button; a recording in progress keeps running
            // and just gets a warning toast.
            isSDCardInsert = (bool)args[0];
            Debuger.Log("log_ver1.0", "media------>OnIsSDCardInsert:" + isSDCardInsert.ToString());
            if (!isSDCardInsert)
            {
                SetTakePhotoButtonStatus(false);
                if (isRecording && isRobotConnect && isCameraInsert)
                {
                    Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_not_connect"), ToastSheme.Warning);
                }
            }
            else
            {
                if (CanTakePhoto)
                {
                    SetTakePhotoButtonStatus(true);
                }
            }
        }

        //监听SD卡是否出错*****
        private void OnIsSDCardError(params object[] args)
        {
            // Follows the same pattern as card insertion: an error disables photos and warns
            // during a recording without stopping it, and clearing the error re-enables photos
            // only if CanTakePhoto holds.
            isSDCardError = (bool)args[0];
            Debuger.Log("log_ver1.0", "media------>OnIsSDCardError:" + isSDCardError.ToString());
            if (isSDCardError)
            {
                SetTakePhotoButtonStatus(false);
                if (isRecording && isRobotConnect && isCameraInsert)
                {
                    Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_error"), ToastSheme.Warning);
                }
            }
            else
            {
                if (CanTakePhoto)
                {
                    SetTakePhotoButtonStatus(true);
                }
            }
        }

        //监听可拍照片数量*****
        private void OnAvailablePhotoCount(params object[] args)
        {
            // Only the counter is stored and the photo button is not refreshed, so a new count
            // takes effect the next time another handler checks isSDCardFull or CanTakePhoto.
            availablePhotoCount = (long)args[0];
            Debuger.Log("log_ver1.0", "media------>OnAvailablePhotoCount:" + availablePhotoCount);
        }

        //监听可录视频时长*****
        private void OnAvailableRecordingTimeInSeconds(params object[] args)
        {
            // Recomputes fullness from both counters, so a zero photo count stored earlier also
            // disables the button here: photos 0 and time 500 takes the disabled branch.
            availableRecordingTimeInSeconds = (long)args[0];
            Debuger.Log("log_ver1.0", "media------>OnAvailableRecordingTimeInSeconds:" + availableRecordingTimeInSeconds.ToString());
            if (isSDCardFull)
            {
                SetTakePhotoButtonStatus(false);
                // The full-card toast needs a recording in progress with the card, robot and
                // camera all present.
                if (isRecording && isSDCardInsert && isRobotConnect && isCameraInsert)
                {
                    Toast.MakeMessage(Languages.GetTextByKey("media_toast_sdcard_not_vulom"), ToastSheme.Warning);
                }
            }
            else
            {
                if (CanTakePhoto)
                {
                    SetTakePhotoButtonStatus(true);
                }
            }
        }

        //监听是否在拍照*****
        private void OnIsShootingPhoto(params object[] args)
        {
            // The incoming value stays in a local and is copied to isShootingPhoto only at the
            // end, after the animation and lock-out have run.
            bool _isShootingPhoto = (bool)args[0];
            Debuger.Log("log_ver1.0", "media------>OnIsShootingPhoto:" + _isShootingPhoto.ToString());
            if (_isShootingPhoto)
            {
                if (_animator != null)
                {
                    _animator.Play(TakePhotoAnimName);
                }
                if (transform.Find("ShootingPhotoImage") != null)
                {
                    transform.Find("ShootingPhotoImage").gameObject.SetActive(true);
                }
                // Both capture buttons become grey and non-interactable; IHideLoadingImage undoes
                // this after two seconds, not on a false report.
                if (TakePhotoButton != null && StartRecordButton != null)
                {
                    TakePhotoButton.interactable = false;
                    StartRecordButton.interactable = false;
                    TakePhotoButton.GetComponent<Image>().color = Color.gray;
                    StartRecordButton.GetComponent<Image>().color = Color.gray;
                }
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    StopCoroutine(IHideLoadingImage());
                    StartCoroutine(IHideLoadingImage());
                }
            }
            isShootingPhoto = _isShootingPhoto;
        }

        //监听是否在录像
        private void OnIsRobotRecording(params object[] args)
        {
            // Keeps isRecording in step with recordings started or ended on the robot side.
            // Example: the robot reports true while idle, so the start cues play and both flags
            // become true; a later false report finds both true and runs the stop branch. If the
            // user started the recording, the first true report only sets isRobotRecording at the
            // end, so a later false report still stops it.
            bool _isRobotRecording = (bool)args[0];
            Debuger.Log("log_ver1.0", "media----->OnIsRobotRecording:" + _isRobotRecording.ToString());
            if (_isRobotRecording && !isRecording)
            {
                if (_animator != null)
                {
                    _animator.Play(RecordStartAnimName);
                }
                isRecording = true;
                isRobotRecording = true;

                if (videoRecordstart != null)
                {
                    AudioSource.PlayClipAtPoint(videoRecordstart, audioPlayPos);
                }
            }

            // Compares the previous robot value with the new one, so only a true-to-false change
            // during a recording stops the UI; isRobotRecording is updated only after both checks.
            if (isRobotRecording && !_isRobotRecording && isRecording)
            {
                isRecording = false;
                if (mController != null)
                {
                    mController.StopRecordVideo();
                }
                if (RecordingTimeText != null)
                {
                    RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", 0, 0);
                }
                if (_animator != null)
                {
                    _animator.Play(RecordStopAnimName);
                }
                if (videoRecordsend != null)
                {
                    AudioSource.PlayClipAtPoint(videoRecordsend, audioPlayPos);
                }
            }
            isRobotRecording = _isRobotRecording;
        }


        /// <summary>
        /// Only logs; no UI depends on thumbnail completion.
        /// </summary>
        private void OnFetchThunailSuceed(params object[] args)
        {
            Debuger.Log("log_ver1.0", "media----->OnFetchThunailSuceed");
        }

        /// <summary>
        /// Runs two seconds after a stop or photo. It hides both overlays and restores both buttons
        /// only when all four objects are found; otherwise nothing is restored.
        /// </summary>
        private IEnumerator IHideLoadingImage()
        {
            yield return new WaitForSeconds(2.0f);
            if (transform.Find("ShootingPhotoImage") != null && transform.Find("ShootingVideoImage") != null && TakePhotoButton != null && StartRecordButton != null)
            {
                transform.Find("ShootingPhotoImage").gameObject.SetActive(false);
                transform.Find("ShootingVideoImage").gameObject.SetActive(false);
                TakePhotoButton.interactable = true;
                StartRecordButton.interactable = true;
                TakePhotoButton.GetComponent<Image>().color = Color.white;
                StartRecordButton.GetComponent<Image>().color = Color.white;
            }
        }

        /// <summary>
        /// args[0] is elapsed time in milliseconds as a boxed ulong. For 125500 ms the code gets
        /// 125 s, 2 min and 5 s, shown as 02:05; at 100 minutes or more the minute part grows past
        /// two digits, as in 100:00.
        /// </summary>
        private void OnRecordingTimeUpdate(params object[] args)
        {
            ulong time_s = ((ulong)args[0]) / 1000; ;
            ulong time_m = time_s / 60;
            ulong time_sl = time_s % 60;
            Debuger.Log("log_ver1.0", "recordtime ui update---" + time_m + ":" + time_sl);
            if (RecordingTimeText != null)
            {
                RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", time_m, time_sl);
            }
        }

        /// <summary>
        /// Entering the background only resets the panel's flag, timer text and animation; no stop
        /// command goes to the controller here, and isRobotRecording keeps its value. A false
        /// argument does nothing.
        /// </summary>
        private void OnInBackGround(params object[] args)
        {
            bool isInBackground = (bool)args[0];
            Debuger.Log("log_ver1.0", "media----->进入后台,OnInBackGround:" + isInBackground.ToString());
            if (isInBackground)
            {
                isRecording = false;
                if (RecordingTimeText != null)
                {
                    RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", 0, 0);
                }
                if (_animator)
                {
                    _animator.Play(RecordStopAnimName);
                }
            }
        }

        /// <summary>
        /// Picks the icon from three states: sound on gives the normal sprite, off while connected
        /// gives the off sprite, and off while disconnected gives the disabled sprite. The warning
        /// badge is not touched.
        /// </summary>
        private void OnRobomasterSystemSoundEnabled(params object[] args)
        {

            isVoiceON = (bool)args[0];
            if (VoiceButton != null)
            {
                if (isVoiceON)
                {
                    VoiceButton.GetComponent<Image>().sprite = normalVoiceButtonSprite;
                }
                else
                {
                    if (isRobotConnect)
                    {
                        VoiceButton.GetComponent<Image>().sprite = offVoiceButtonSprite;
                    }
                    else
                    {
                        VoiceButton.GetComponent<Image>().sprite = disableVoiceButtonSprite;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a photo request through the same checks as a click.
        /// </summary>
        private void OnCommonEventTakePhoto(params object[] args)
        {
            OnTakePhotoButtonCLick();
        }

        /// <summary>
        /// A true request while idle goes through the full start checks. Any request while
        /// recording, true or false, takes the stop branch, which leaves out the grey-out, overlay
        /// and end sound that a stop click adds. A false request while idle does nothing.
        /// </summary>
        private void OnCommonEventRecordVideo(params object[] args)
        {
            if (((bool)args[0]) && !isRecording)
            {
                OnStartRecordButtonClick();
            }
            else if (isRecording)
            {
                isRecording = false;
                if (RecordingTimeText != null)
                {
                    RecordingTimeText.text = string.Format("{0:D2}:{1:D2}", 0, 0);
                }
                if (mController != null)
                {
                    mController.StopRecordVideo();
                }
                if (_animator != null)
                {
                    _animator.Play(RecordStopAnimName);
                }
            }
        }

        /// <summary>
        /// Only swaps the sprite and shows the warning badge when disabled; interactable is not
        /// changed, so a disabled-looking button still fires its click handler, whose own checks
        /// then refuse.
        /// </summary>
        private void SetRecordButtonStatus(bool status)
        {
            if (StartRecordButton != null)
            {
                StartRecordButton.GetComponent<Image>().sprite = status ? normalRecordButtonSprite : disableRecordButtonSprite;
                SetRecordWarningImageStatus(!status);
            }
        }

        private void SetTakePhotoButtonStatus(bool status)
        {
            if (TakePhotoButton != null)
            {
                TakePhotoButton.GetComponent<Image>().sprite = status ? normalTakePhotoButtonSprite : disableTakePhotoButtonSprite;
                SetPhotoWarningImageStatus(!status);
            }
        }

        /// <summary>
        /// When enabled, the voice icon is on or off according to isVoiceON; when disabled, it
        /// always shows the disabled sprite.
        /// </summary>
        private void SetVoiceButtonStatus(bool status)
        {
            if (VoiceButton != null)
            {
                if (status)
                {
                    if (isVoiceON)
                    {
                        VoiceButton.GetComponent<Image>().sprite = normalVoiceButtonSprite;
                    }
                    else
                    {
                        VoiceButton.GetComponent<Image>().sprite = offVoiceButtonSprite;
                    }
                }
                else
                {
                    VoiceButton.GetComponent<Image>().sprite = disableVoiceButtonSprite;
                }
                SetVoiceWarningImageStatus(!status);
            }
        }

        /// <summary>
        /// Each button must have a WarningImage child; otherwise Find returns null and SetActive
        /// throws, here and in the two helpers below.
        /// </summary>
        private void SetRecordWarningImageStatus(bool status)
        {
            if (StartRecordButton != null)
            {
                StartRecordButton.transform.Find("WarningImage").gameObject.SetActive(status);
            }
        }

        private void SetPhotoWarningImageStatus(bool status)
        {
            if (TakePhotoButton != null)
            {
                TakePhotoButton.transform.Find("WarningImage").gameObject.SetActive(status);
            }
        }

        private void SetVoiceWarningImageStatus(bool status)
        {
            if (VoiceButton != null)
            {
                VoiceButton.transform.Find("WarningImage").gameObject.SetActive(status);
            }
        }
    }
}
