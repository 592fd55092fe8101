/*
 * Drives a hold-to-record button. Pressing starts file recording through RecordAudioComponent, and
 * dragging more than 60 units from the press point switches to the cancel view. Releasing stops
 * recording, as a cancel when the pointer ends beyond that distance. The stop and countdown events
 * raised by the component reset the views and show the remaining seconds, and a denied microphone
 * permission brings up a prompt to open settings. Handlers are attached in Start and removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Module.MediaLibrary;

namespace RecordAudio
{
    public class RecordAudioControl : MonoBehaviour
    {
        bool mStartRecord;
        public RecordAudioComponent mRecordAudioComponent;
        public DragProxy mRecordBtn;

        public GameObject mRecordBtnText;
        public GameObject mStartRecordRoot;
        public GameObject mCanceRecordRoot;
        public GameObject mAudioFreqBandRoot;
        public GameObject mAudioTransTipsRoot;
        public GameObject mAudioTransTipsRotate;
        public GameObject mAudioTransMaskRoot;
        public GameObject mAudioTransMaskRotate;
        public GameObject mFreqRoot;
        public GameObject mHideBg, mOpenBg;
        public Text mStartCountDownText;
        public Text mCancelCountDownText;
        private Coroutine mShowTransTipsRootCoroutine;
        private Coroutine mShowTransMaskCoroutine;
        private Vector2 mPressDownPoint;
        /// <summary>
        /// This is the pointer distance, in screen units, beyond which a release cancels instead of
        /// saving.
        /// </summary>
        const float mCancelDistance = 60f;
        /// <summary>
        /// Only while this is true does showing the band root hide the button text.
        /// </summary>
        bool mAudioPanelShow;


        void ShowStartRecordRoot()
        {
			mStartRecordRoot.SetActive(true);
            mCanceRecordRoot.SetActive(false);
            ShowAudioFreqBandRoot(true);
        }
        void ShowCancelRecordRoot()
        {
			mStartRecordRoot.SetActive(false);
            mCanceRecordRoot.SetActive(true);
        }
        /// <summary>
        /// The button text is hidden while the bands show, but only when the panel is open.
        /// </summary>
        void ShowAudioFreqBandRoot(bool pshow)
        {
            mFreqRoot.SetActive(pshow);
            mAudioFreqBandRoot.SetActive(pshow);
            if(mAudioPanelShow)
                mRecordBtnText.SetActive(!pshow);
        }
        /// <summary>
        /// The tips root appears at once and its spinner appears after 0.3 s. Any pending delay is
        /// stopped first, so an earlier delayed show cannot reappear after a hide.
        /// </summary>
        public void ShowTransTipsRoot(bool pshow)
        {
            if (mShowTransTipsRootCoroutine != null)
            {
                StopCoroutine(mShowTransTipsRootCoroutine);
                mShowTransTipsRootCoroutine = null;
            }
            mAudioTransTipsRoot.SetActive(pshow);
            mAudioTransTipsRotate.SetActive(false);
            if(pshow)
            {
                mShowTransTipsRootCoroutine = StartCoroutine(IDelayShowTransTips());
            }
        }
        IEnumerator IDelayShowTransTips()
        {
            yield return new WaitForSeconds(0.3f);
            mAudioTransTipsRotate.SetActive(true);
        }
        /// <summary>
        /// The record button stays visible until the spinner appears after 0.3 s. Hiding the mask
        /// brings the button back straight away.
        /// </summary>
        public void ShowTransMask(bool pShow)
        {
            if (mShowTransMaskCoroutine != null)
            {
                StopCoroutine(mShowTransMaskCoroutine);
                mShowTransMaskCoroutine = null;
            }
            mAudioTransMaskRoot.SetActive(pShow);
            mAudioTransMaskRotate.SetActive(false);
            mRecordBtn.gameObject.SetActive(true);
            if (pShow)
            {
                mShowTransMaskCoroutine = StartCoroutine(IDelayShowTransMask());
            }
        }
        IEnumerator IDelayShowTransMask()
        {
            yield return new WaitForSeconds(0.3f);
            mAudioTransMaskRotate.SetActive(true);
            mRecordBtn.gameObject.SetActive(false);
        }
        public void HideAllRoot()
		{
			mStartRecordRoot.SetActive(false);
            mCanceRecordRoot.SetActive(false);
            ShowAudioFreqBandRoot(false);
        }
        void ShowTipRoot()
		{
			mStartRecordRoot.SetActive(false);
            mCanceRecordRoot.SetActive(false);
        }

        public void StopRecordAudio()
        {
            // A cancel stop deletes the temporary file and reports "null" as the path.
            mRecordAudioComponent?.StopRecord(EAudioRecordStop.ECancelRecordStop);
        }
        void Start()
        {
            mRecordBtn.OnPointerDownAction += OnPointerDown;
            mRecordBtn.OnPointerUpAction += OnPointerUp;
            mRecordBtn.OnDragAction += OnDrag;
            EventMachine.Register(CommonEventID.Event_StopRecordAudio, OnStopRecordAudio);
            EventMachine.Register(RecordAudioEventID.Event_RecordAudioCountDown, AudioRecordCountDown);
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestMicroPhonePermissionCallback += OnRequestMicroPhonePermissionCallback;
            HideAllRoot();
            ShowTransTipsRoot(false);
            ShowTransMask(false);
        }
        private void OnDestroy()
        {
            mRecordBtn.OnPointerDownAction -= OnPointerDown;
            mRecordBtn.OnPointerUpAction -= OnPointerUp;
            mRecordBtn.OnDragAction -= OnDrag;
            EventMachine.Unregister(CommonEventID.Event_StopRecordAudio, OnStopRecordAudio);
            EventMachine.Unregister(RecordAudioEventID.Event_RecordAudioCountDown, AudioRecordCountDown);
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestMicroPhonePermissionCallback -= OnRequestMicroPhonePermissionCallback;
        }
        void AudioRecordCountDown(params object[] args)
        {
            // args[0] must be a boxed int, as sent by the component's countdown.
            int time = (int)args[0];
            mStartCountDownText.text = (string.Format("{0} {1}s",Languages.GetTextByKey("record_audio_time"), time));
            mCancelCountDownText.text = (string.Format("{0} {1}s", Languages.GetTextByKey("record_audio_time"), time));
        }
        private void OnRequestMicroPhonePermissionCallback(bool allow)
        {
            Debuger.Log("log_ver1.0", "OnRequestMicroPhonePermissionCallback:"+allow);
            if(!allow)
            {
                InfoShow.ShowSelectPrompt(
                    Languages.GetTextByKey("record_audio_permission_title"),
                    () => {
                        BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIREREL.BRIRERELOpenAppSettingPage.AppDetailSetting);
                    },
                    () => {
                    },
                    Languages.GetTextByKey("record_audio_permission_set_button"),
                    Languages.GetTextByKey("record_audio_permission_cancel_button"), "");
            }
        }
        /// <summary>
        /// This runs for every stop reason, including the time limit and focus loss, and restores
        /// the default prompt texts.
        /// </summary>
        void OnStopRecordAudio(params object[] args)
        {
            mStartRecord = false;
            HideAllRoot();
            mStartCountDownText.text = Languages.GetTextByKey("record_audio_operate_recording");
            mCancelCountDownText.text = Languages.GetTextByKey("record_audio_operate_cancel");
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            Debuger.Log("log_ver1.0", "OnPointerDown");
            mPressDownPoint = eventData.position;
            if (mRecordAudioComponent != null)
            {
                // Passing true makes the component write an Opus file, and the recording view
                // appears only if capture actually started.
                mStartRecord = mRecordAudioComponent.StartRecord(true);
                if (mStartRecord)
                {
                    ShowStartRecordRoot();
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Debuger.Log("log_ver1.0", "OnPointerUp");
            // StopRecord returns early when no recording is running, so a release after a failed
            // start does nothing beyond clearing the timer.
            if(Mathf.Abs(Vector2.Distance(eventData.position, mPressDownPoint))> mCancelDistance)
            {
                mRecordAudioComponent?.StopRecord(EAudioRecordStop.ECancelRecordStop);
                return;
            }           
            mRecordAudioComponent?.StopRecord(EAudioRecordStop.ENormalRecordStop);
            
        }
        public void OnDrag(PointerEventData eventData)
        {

            // Drags are ignored unless recording started.
            if (!mStartRecord)
            {
                return;
            }
            if (Mathf.Abs(Vector2.Distance(eventData.position, mPressDownPoint)) > mCancelDistance)
            {
                ShowCancelRecordRoot();
                return;
            }
            ShowStartRecordRoot();
        }
        /// <summary>
        /// Moves the band root between two fixed positions and swaps the background to match the
        /// panel state.
        /// </summary>
        public void SetAudioPanelShow(bool pShow)
        {
            mAudioPanelShow = pShow;
            if (!pShow)
            {
                mAudioFreqBandRoot.transform.localPosition = new Vector3(-138, -300, 0);
            } else
            {
                mAudioFreqBandRoot.transform.localPosition = new Vector3(-138, -26, 0);
            }
            mHideBg.SetActive(!pShow);
            mOpenBg.SetActive(pShow);
        }
		void OnApplicationFocus(bool focus)
		{
			// Losing focus cancels any recording, so no partial file is kept.
			if(!focus)
			{
				mRecordAudioComponent?.StopRecord(EAudioRecordStop.ECancelRecordStop);
				Debuger.Log("log_ver1.0", "应用失去焦点");
			}else
			{
				Debuger.Log("log_ver1.0", "应用获取焦点");
			}
			
			
		}
    }
}
