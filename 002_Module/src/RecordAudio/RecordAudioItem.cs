/*
 * Displays one recorded-audio entry in a list and turns pointer gestures on it into actions. A
 * press starts a 0.2 second coroutine: if the pointer is still down when it ends, the parent
 * RecordAudioPanel is asked to handle a long press; otherwise a release with under 10 pixels of
 * vertical travel counts as a click that sends a play event carrying the item's index.
 * ScrollCellIndex binds the item to an index, pulling its data from the parent panel and showing a
 * duration parsed from the file name. Play-state events, registered in Awake and removed in
 * OnDestroy, update both the visuals and the shared data object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static BRIREREL.Foundations.BaseEventMachine;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using COMMON;
namespace RecordAudio
{
    public class RecordAudioItem : Selectable, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
    {
        [SerializeField] private RectTransform mBg;
        [SerializeField] private Text mAudioLength;
        [SerializeField] private Image mStatusImg;
        [SerializeField] private Image mPlayImg;
        [SerializeField] private GameObject mEmptyText;
        [SerializeField] private UISpriteAnimation mPlaySprite;

        EAudioItemStatus mAudioItemStatus;

        /// <summary>
        /// Shared by OnPointerUp and the long-press coroutine; whichever clears it first wins, so a
        /// long press cannot also produce a click.
        /// </summary>
        bool isPress = false;
        Vector2 mPressDownPoint;
        /// <summary>
        /// Stays -1 until ScrollCellIndex assigns it, and OnClick sends whatever value it holds.
        /// </summary>
        int mIndex = -1;

        RecordAudioItemData mRecordAudioItemData; 

        Color mStatusNormal = Color.white;
        Color mStatusLoop = new Color(25.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);

        protected override void Awake()
        {
            base.Awake();

            EventMachine.Register(RecordAudioEventID.ERecordAudioItemStateChange, OnAudioItemStateChange);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventMachine.Unregister(RecordAudioEventID.ERecordAudioItemStateChange, OnAudioItemStateChange);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Debuger.Log("log_ver1.0", new string[]{"OnPointerDown"});

            mPressDownPoint = eventData.position;

            isPress = true;
            StartCoroutine(LongPressBtn());
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            Debuger.Log("log_ver1.0", new string[]{"OnPointerUp"});
            // Cancels the pending long-press timer, so a release within 0.2 seconds never triggers
            // LongPress.
            StopAllCoroutines();

            // Only vertical travel is checked, so a 15 pixel downward drag is not a click, while
            // horizontal movement is ignored.
            float deltaY = eventData.position.y - mPressDownPoint.y;
            if (isPress && Mathf.Abs(deltaY) < 10)
            {
                OnClick();
            }

            isPress = false;
        }

        IEnumerator LongPressBtn()
        {
            yield return new WaitForSeconds(0.2f);

            if (isPress)
            {
                isPress = false;
                LongPress();
            }
        }
        
        void LongPress()
        {
            Debuger.Log("log_ver1.0", new string[]{"LongPress"});
            RecordAudioPanel lRecordAudioPanel = transform.GetComponentInParent<RecordAudioPanel>();
            if (lRecordAudioPanel != null)
            {
                lRecordAudioPanel.OnLongPressItem(this);
            }
        }

        private void OnClick()
        {
            Debuger.Log("log_ver1.0", new string[]{"OnClick"});

            EventMachine.SendEvent(CommonEventID.Event_PlayRecordAudio, new object[] { mIndex , false });
        }

        public void OnClickLoopBtn()
        {
            Debuger.Log("log_ver1.0", new string[]{"OnClickLoopBtn"});

            // Sends the same event as OnClick, but with true instead of false as the second
            // argument.
            EventMachine.SendEvent(CommonEventID.Event_PlayRecordAudio, new object[] { mIndex , true });
        }

        private void SetLength(int Length)
        {
            // A length of 12 is shown as 12".
            mAudioLength.text = Length.ToString() + "\"";
        }

        //返回时长，以秒为单位
        private int GetTimeFromFileName(string filename)
        {
            // Defaults to 1 when there is no usable underscore, but TryParse writes 0 on failure:
            // "rec_7" gives 7, "rec" gives 1, and "a_b_3" gives 0 because everything after the
            // first underscore is parsed.
            int time = 1;
            int index = filename.IndexOf('_');
            if(index > 0 && index+1 < filename.Length)
            {
                int.TryParse(filename.Substring(index+1), out time);
            }
            return time;
        }

        private void ScrollCellIndex(int idx)
        {
            mIndex = idx;

            RecordAudioPanel lRecordAudioPanel = transform.GetComponentInParent<RecordAudioPanel>();
            if (lRecordAudioPanel != null)
            {
                mRecordAudioItemData = lRecordAudioPanel.GetRecordAudioItemDataByIndex(mIndex);
                // If no data is returned, the file name and status from the previous binding stay
                // on screen.
                if (mRecordAudioItemData != null)
                {
                    SetFileName(mRecordAudioItemData.fileName);
                    SetStatus(mRecordAudioItemData.status);
                }

                // The last index is a placeholder row: the background is hidden and the limit
                // message is shown, with XXX replaced by mMaxMsgLength.
                if (idx == lRecordAudioPanel.GetRecordItemListCount() - 1)
                {
                    mBg.gameObject.SetActive(false);

                    Text textLable = mEmptyText.GetComponent<Text>();
                    if (textLable != null)
                    {
                        string lText = Languages.GetTextByKey("record_audio_msg_limit");
                        lText = lText.Replace("XXX", RecordAudioPanel.mMaxMsgLength.ToString());
                        textLable.text = lText;
                    }
                    mEmptyText.SetActive(true);
                }
                else
                {
                    mBg.gameObject.SetActive(true);
                    mEmptyText.SetActive(false);
                }
            }
        }

        private void SetFileName(string filename)
        {
            //路径中可能，是\分隔符，所以需要转换下
            string file = filename.Replace('\\', '/');
            // For "C:\dir\abc_5.wav" the separators become "/", the name between the last "/" and
            // the last "." is "abc_5", and the length shown is 5. With no dot the index difference
            // is not positive and the text is left unchanged.
            int lStartIdx = file.LastIndexOf('/');
            int lLastIdx = file.LastIndexOf('.');
            if (lLastIdx - lStartIdx - 1 > 0)
            {
                file = file.Substring(lStartIdx + 1, lLastIdx - lStartIdx - 1);

                SetLength(GetTimeFromFileName(file));
            }
        }

        private void SetStatus(EAudioItemStatus pStatus)
        {
            mAudioItemStatus = pStatus;
            // Writing the status back to the data means a later rebinding through ScrollCellIndex
            // restores it.
            if (mRecordAudioItemData != null)
            {
                mRecordAudioItemData.status = pStatus;
            }

            // Resets to the normal look first, so each case below only sets what differs.
            mPlaySprite.gameObject.SetActive(false);
            mPlayImg.gameObject.SetActive(true);
            mPlaySprite.Stop();
            mStatusImg.color = mStatusNormal;

            switch (pStatus)
            {
                case EAudioItemStatus.EPlaying:
                    {
                        mPlaySprite.gameObject.SetActive(true);
                        mPlayImg.gameObject.SetActive(false);
                        mPlaySprite.Play();
                    }
                    break;
                case EAudioItemStatus.EPlayLooping:
                    {
                        mStatusImg.color = mStatusLoop;
                        mPlaySprite.gameObject.SetActive(true);
                        mPlayImg.gameObject.SetActive(false);
                        mPlaySprite.Play();
                    }
                    break;
                case EAudioItemStatus.ENormal:
                    break;

                default:
                    break;
            }
        }

        private void OnAudioItemStateChange(params object[] args)
        {
            // Expects a uint id and an EAudioItemStatus; arguments of other types make these casts
            // throw.
            uint lUid = (uint)args[0];
            EAudioItemStatus lStatus = (EAudioItemStatus)args[1];
            
            if (mRecordAudioItemData != null)
            {
                if (mRecordAudioItemData.fileID == lUid)
                {
                    Debuger.Log("log_ver1.0", new string[]{"OnAudioItemStateChange:" + lUid.ToString() + " State:" + lStatus.ToString()});
                    SetStatus(lStatus);
                }
                else
                {
                    // Every non-matching item drops to ENormal, so a single event leaves at most
                    // the matching item animated.
                    SetStatus(EAudioItemStatus.ENormal);
                }
            }
        }

        public int GetIndex()
        {
            return mIndex;
        }
    }
}
