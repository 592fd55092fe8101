/*
 * Captures microphone audio in fixed-size frames, can Opus-encode each frame to a file, and
 * publishes an FFT magnitude spectrum of the newest frame through EventMachine. Init must run
 * first, because it sizes the frame buffers and creates the FFT. StartRecord then picks a device
 * and a capture rate, starts the microphone clip and a time-limit coroutine, and can open a
 * temporary file. On each Update, every complete frame is read from the clip and resampled to the
 * target rate when the device rate differs. StopRecord closes the file, either renames it with the
 * duration or deletes it, and announces how recording ended.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Concentus.Structs;
using Concentus.Common;
using DSPLib;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RecordAudio
{
    public class RecordAudioComponent : MonoBehaviour
    {
        string mMicphoneName;
        float[] mFrameRecord;
        short[] mShortFrameRecord;
        float[] mMicrophoneFrameData;
        /// <summary>
        /// This is the number of samples per frame at the device rate, and it equals mFrameSize
        /// when no resampling is needed.
        /// </summary>
        int mMicrophoneFrameSize;
        /// <summary>
        /// This is the read position in the microphone clip, and it moves forward one device frame
        /// at a time.
        /// </summary>
        int mLastIndex;
        FFT mFFT;
        AudioClip mClip;
        private Coroutine mCheckRecordMaxLimit;
        /// <summary>
        /// Sets the target format and allocates frame buffers of pFrameSize samples. pFrameSize
        /// must not exceed the FFT length of 1024, because CaculateFFT copies a whole frame into a
        /// buffer of that size.
        /// </summary>
        public void Init(int pSamplingRate, int pBitRate, int pFrameSize, int pMaxRecordTime)
        {
            mSamplingRate = pSamplingRate;
            mBitRate = pBitRate;
            mFrameSize = pFrameSize;
            mMaxRecordTime = pMaxRecordTime;
            mFrameRecord = new float[mFrameSize];
            mShortFrameRecord = new short[mFrameSize];
            InitFFT();
        }

        void Update()
        {
            GetRecordData();
        }
        void OnDisable()
        {
            if(Application.platform == RuntimePlatform.OSXPlayer
                && Microphone.IsRecording(mMicphoneName))
            {
                Microphone.End(mMicphoneName);
            }
        }
        /// <summary>
        /// Runs every Update while recording. It computes how many new samples the microphone has
        /// written since mLastIndex, then consumes them one frame at a time, converting or
        /// resampling each frame and encoding it when a file is open.
        /// </summary>
        void GetRecordData()
        {
            if(!mStartRecord || mClip == null || !Microphone.IsRecording(mMicphoneName))
            {
                return;
            }
            int pos = Microphone.GetPosition(mMicphoneName);
            // The looping clip used on OSX can wrap around. For example, a 31 s clip at 48000 Hz
            // holds 1,488,000 samples; a position of 100 with mLastIndex at 1,487,500 gives
            // -1,487,400, and adding the clip length gives 600.
            int available = pos - mLastIndex;
            if(available < 0)
            {
                available += mClip.samples;
            }
            // A partial frame is left in the clip for a later Update.
            if(available < mMicrophoneFrameSize)
            {
                return;
            }
            if(mShortFrameRecord == null
                || mFrameRecord ==null
                || mMicrophoneFrameData == null)
            {
                return;
            }
            while (available >= mMicrophoneFrameSize)
            {
                // Reads mMicrophoneFrameData.Length samples. Without resampling, that array is
                // mFrameRecord itself, so the samples land directly in the frame buffer.
                mClip.GetData(mMicrophoneFrameData, mLastIndex);
                mLastIndex += mMicrophoneFrameSize;
                available -= mMicrophoneFrameSize;
                // Only the OSX clip loops, so only that path wraps the read index back to the
                // start.
                if(Application.platform == RuntimePlatform.OSXPlayer && mLastIndex >= mClip.samples)
                {
                    mLastIndex -= mClip.samples;
                }
                // The resampler fills both mShortFrameRecord and mFrameRecord. Otherwise the float
                // frame already holds the audio and only needs converting to 16-bit samples for
                // the encoder.
                if(mSamplingRate != mRecordSamplingRate)
                {
                    ResamlplerOneFrame(mMicrophoneFrameData);
                }
                else
                {
                    FloatArrayToShortArray(mFrameRecord, (uint)mFrameRecord.Length, ref mShortFrameRecord);
                }
                if (mFileStream != null)
                {
                    EncordOneFrame(mShortFrameRecord, 0, mFileStream);
                }
            }
            // This is reached only after at least one frame was consumed, and it analyses the last
            // frame read.
            CaculateFFT();
        }
        #region FFT
        /// <summary>
        /// The frame is zero-padded up to this length before the transform.
        /// </summary>
        private uint mFFTLenght = 1024;
        /// <summary>
        /// These zeros are sent as the spectrum when recording stops, so any display listening to
        /// the spectrum falls back to rest.
        /// </summary>
        float[] mResetRecord = new float[512];
        void InitFFT()
        {
            mFFT = new FFT();
            mFFT.Initialize(mFFTLenght, 0);
        }
        /// <summary>
        /// Copies the frame into a 1024-point buffer and applies a Hanning window before
        /// transforming. With a 960-sample frame, entries 960 to 1023 stay zero. The magnitudes are
        /// sent as the first event argument.
        /// </summary>
        void CaculateFFT()
        {
            double[] fftRecordf = new double[mFFTLenght];
            Array.Copy(mFrameRecord,0,fftRecordf,0, mFrameSize);
            double[] Windowing = global::DSPLib.DSP.Window.Coefficients(global::DSPLib.DSP.Window.Type.Hanning, mFFTLenght);
            double[] window = global::DSPLib.DSP.Math.Multiply(fftRecordf, Windowing);

            var ft2 = mFFT.Execute(window);
            var am = global::DSPLib.DSP.ConvertComplex.ToMagnitude_F(ft2);
            EventMachine.SendEvent(RecordAudioEventID.Event_RecordAudioFFT, new object[] { am });
        }
        /// <summary>
        /// Waits mMaxRecordTime + 1 - mMaxMsgLength seconds, then sends countdown events 9 down to
        /// 1 one second apart, and ends recording as a max-length stop.
        /// </summary>
        IEnumerator IStartRecordIsMaxLimit()
        {
            yield return new WaitForSeconds(mMaxRecordTime+1- RecordAudioPanel.mMaxMsgLength);
            for (int countdownNum = 9; countdownNum > 0; countdownNum--)
            {
                EventMachine.SendEvent(RecordAudioEventID.Event_RecordAudioCountDown, new object[] { countdownNum });
                yield return new WaitForSeconds(1);
            }
            StopRecord(EAudioRecordStop.EMaxRecordStop);
        }
        #endregion
        #region enc&dec
        /// <summary>
        /// Returns false when permission is missing (and asks for it), when there is no microphone,
        /// or when the clip could not be started. Otherwise it begins capture and returns true.
        /// </summary>
        public bool StartRecord(bool bRecordFile)
        {
            bool settingEnabled = BRIRERELControllerManager.Instance().GetNativeController().GetMicroPhoneEnabled();
            if (!settingEnabled)
            {
                Debuger.Log("log_ver1.0", "没有麦克风权限");
                BRIRERELControllerManager.Instance().GetNativeController().RequestMicroPhonePermission();
                return settingEnabled;
            }
            if (Microphone.devices.Length == 0)
            {
                Toast.MakeMessage(Languages.GetTextByKey("record_audio_no_device"), ToastSheme.Error);
                return false;
            }
            // Device probing runs once per component. The first device is chosen, and the target
            // rate is clamped into that device's supported range; for example, a 48000 target on a
            // device with a maximum of 44100 records at 44100.
            if(!mInitMicphoneTest)
            {
                mInitMicphoneTest = true;
                Debuger.Log("log_ver1.0", "麦克风数量:" + Microphone.devices.Length);
                for (int index = 0; index < Microphone.devices.Length; ++index)
                {
                    Microphone.GetDeviceCaps(Microphone.devices[index], out int minFreq, out int maxFreq);
                    Debuger.Log("log_ver1.0", "麦克风:" + Microphone.devices[index] + " 的能力:min:" + minFreq + " max:" + maxFreq);
                    if (mMicphoneName == null)
                    {
                        mMicphoneName = Microphone.devices[index];
                        if(mSamplingRate>= minFreq && mSamplingRate <= maxFreq)
                        {
                            mRecordSamplingRate = mSamplingRate;
                        }
                        else if(mSamplingRate < minFreq)
                        {
                            mRecordSamplingRate = minFreq;
                        }
                        else if (mSamplingRate > maxFreq)
                        {
                            mRecordSamplingRate = maxFreq;
                        }
                    }
                }
            }

            // Unity reports a 0..0 range for devices that accept any rate. Clamping against that
            // range yields 0, so the target rate is used instead.
            if(mRecordSamplingRate <= 0)
            {
                mRecordSamplingRate = mSamplingRate;
            }
            if (mRecordSamplingRate != mSamplingRate)
            {
                // For example, a 44100 device rate with a 48000 target and 960-sample frames gives
                // a ratio of 0.91875, so 882 device samples make one frame.
                float resamplerRadio = (float)mRecordSamplingRate / mSamplingRate;
                mMicrophoneFrameSize = Mathf.CeilToInt(mFrameSize * resamplerRadio);
                mMicrophoneFrameData = new float[mMicrophoneFrameSize];
            }
            else
            {
                mMicrophoneFrameSize = mFrameSize;
                // The device frame and the target frame share one array, so reads fill
                // mFrameRecord directly.
                mMicrophoneFrameData = mFrameRecord;
            }
            
            mLastIndex = 0;
            // On OSX the looping microphone is not ended by StopRecord. A new recording therefore
            // resumes from the current position, and duration is timed by the clock.
            if(Application.platform == RuntimePlatform.OSXPlayer)
            {
                mStartRecordTime = Time.realtimeSinceStartup;
                if (Microphone.IsRecording(mMicphoneName))
                {
                    mLastIndex = Microphone.GetPosition(mMicphoneName);
                }
                else
                {
                    mClip = Microphone.Start(mMicphoneName, true, mMaxRecordTime + 1, mRecordSamplingRate);
                }
            }
            else
            {
                // Elsewhere the clip does not loop and lasts mMaxRecordTime + 1 seconds.
                mClip = Microphone.Start(mMicphoneName, false, mMaxRecordTime + 1, mRecordSamplingRate);
            }
            if (mClip == null)
            {
                Debuger.Log("log_ver1.0", "开始录音失败");
                return false;
            }
            mStartRecord = true;
            mCheckRecordMaxLimit = StartCoroutine(IStartRecordIsMaxLimit());
            EventMachine.SendEvent(CommonEventID.Event_StartRecordAudio, mClip);
            if (bRecordFile)
            {
                // The file is named "<timestamp>_temp.opus" under the RecordAudio folder, and
                // StopRecord renames or deletes it.
                mRecordFilePath = string.Format("{0}_{1}.opus", Common.DataPath + "RecordAudio/" + GetTimestamp(), "temp");
                mFileStream = new FileStream(mRecordFilePath, FileMode.Create);
            }
            return true;
            
        }
        public uint GetTimestamp()
        {
           return (uint)BRIRERELHelper.TimeFrom1970InSeconds();
        }
        /// <summary>
        /// Stops the time-limit coroutine even when not recording, so a stale timer cannot fire. It
        /// then finalises the file and sends Event_StopRecordAudio with the stop reason and a path,
        /// or "null" when nothing is kept.
        /// </summary>
        public void StopRecord(EAudioRecordStop pAudioRecordStop = EAudioRecordStop.ENormalRecordStop)
        {
            if(mCheckRecordMaxLimit!=null)
            {
                StopCoroutine(mCheckRecordMaxLimit);
                mCheckRecordMaxLimit = null;
            }
            if (!mStartRecord)
            {
                return;
            }
            mStartRecord = false;
            GetRecordData();
            if (Application.platform != RuntimePlatform.OSXPlayer)
            {
                Microphone.End(mMicphoneName);
            }
            // For example, 240000 samples at 48000 Hz gives 5 s. On OSX the index wraps, so
            // elapsed clock time is used instead.
            int duration = mLastIndex/ mRecordSamplingRate;
            if(Application.platform == RuntimePlatform.OSXPlayer)
            {
                duration = (int)(Time.realtimeSinceStartup - mStartRecordTime);
            }
            // A normal stop with fewer than 10 frames is reclassified as too short. With
            // 960-sample frames that is 9600 samples, which is 0.2 s at 48000 Hz.
            if (pAudioRecordStop== EAudioRecordStop.ENormalRecordStop && mLastIndex< 10 * mFrameSize)
            {
                pAudioRecordStop = EAudioRecordStop.EMinRecordStop;
            }
            // Duration is kept between 1 and mMaxRecordTime, and a max-length stop always reports
            // the full limit.
            if(duration < 1)
            {
                duration = 1;
            }
            else if(duration > mMaxRecordTime)
            {
                duration = mMaxRecordTime;
            }
            if(pAudioRecordStop == EAudioRecordStop.EMaxRecordStop)
            {
                duration = mMaxRecordTime;
            }
            if(mFileStream != null)
            {
                mFileStream.Flush();
                mFileStream.Close();
                mFileStream = null;
            }
            // Normal and max-length stops keep the audio as "<timestamp>_<duration>.opus",
            // replacing any file with that name. Every other reason deletes the temporary file.
            if (pAudioRecordStop == EAudioRecordStop.ENormalRecordStop
                || pAudioRecordStop == EAudioRecordStop.EMaxRecordStop)
            {
                string newRecordFilePath = string.Format("{0}_{1}.opus", Common.DataPath + "RecordAudio/" + GetTimestamp(), duration);
                if (File.Exists(mRecordFilePath))
                {
                    if (File.Exists(newRecordFilePath))
                    {
                        File.Delete(newRecordFilePath);
                    }
                    File.Move(mRecordFilePath, newRecordFilePath);
                }
                EventMachine.SendEvent(CommonEventID.Event_StopRecordAudio, pAudioRecordStop, newRecordFilePath);
            } else
            {
                if (File.Exists(mRecordFilePath))
                {
                    File.Delete(mRecordFilePath);
                }                
                EventMachine.SendEvent(CommonEventID.Event_StopRecordAudio, pAudioRecordStop, "null");
            }
            // This resets the spectrum display to silence.
            EventMachine.SendEvent(RecordAudioEventID.Event_RecordAudioFFT, mResetRecord);
        }
        string mRecordFilePath = "";
        bool mStartRecord;
        float mStartRecordTime;
        int mSamplingRate= 48000;
        int mRecordSamplingRate = 48000;
        int mFrameSize = 960;
        int mMaxRecordTime= 30;
        int mBitRate = 12000;
        bool mInitMicphoneTest;
        #region commref
        FileStream mFileStream;
        /// <summary>
        /// Creates the mono encoder on first use, at the target rate and bitrate. Each frame is
        /// written as a two-byte little-endian packet length followed by the packet bytes. The
        /// output buffer of mFrameSize bytes caps the packet size.
        /// </summary>
        private void EncordOneFrame(short[] frameData, int offset, FileStream fileStream)
        {
            if(mOpusEncoder == null)
            {
                mOpusEncoder = new OpusEncoder(mSamplingRate, 1, Concentus.Enums.OpusApplication.OPUS_APPLICATION_AUDIO);
                mOpusEncoder.Bitrate = mBitRate;
            }
            if (outputBuffer == null)
            {
                outputBuffer = new byte[mFrameSize];
            }
            int nBytes = mOpusEncoder.Encode(frameData, offset, mFrameSize, outputBuffer, 0, outputBuffer.Length);
            // The length is truncated to 16 bits and written low byte first.
            fileStream.Write(FloatToByteArray(nBytes), 0, 2);
            fileStream.Write(outputBuffer, 0, nBytes);
        }
        OpusEncoder mOpusEncoder;
        byte[] outputBuffer;
        SpeexResampler mSpeexResamlpler;
        short[] ResamlplerBuffer;
        short[] InSablplerBuffer;

        /// <summary>
        /// Converts one device-rate frame to mFrameSize samples at the target rate. The resampler
        /// is created on first use with quality 10. The output buffer gets two spare slots; for
        /// example, 882 input samples going from 44100 to 48000 Hz need about 960 slots, plus 2.
        /// </summary>
        void ResamlplerOneFrame(float[] inSamlplerData)
        {
            if (mSpeexResamlpler == null)
            {
                mSpeexResamlpler = new SpeexResampler(1, mRecordSamplingRate, mSamplingRate, 10);
            }
            if(ResamlplerBuffer ==null)
            {
                float resamplerRadio = (float)mSamplingRate / mRecordSamplingRate;
                int resamplerBufferSize = Mathf.CeilToInt(inSamlplerData.Length * resamplerRadio)+2;
                ResamlplerBuffer = new short[resamplerBufferSize];
            }
            int inLen = inSamlplerData.Length;
            int outLen = mFrameSize;
            FloatArrayToShortArray(inSamlplerData, (uint)inSamlplerData.Length, ref InSablplerBuffer);
            mSpeexResamlpler.Process(0, InSablplerBuffer, ref inLen, ResamlplerBuffer, ref outLen);
            // The frame is copied only when a full frame was produced; otherwise the previous
            // frame's samples remain. The float frame is then rebuilt from the shorts for the FFT.
            if(outLen>= mFrameSize)
            {
                Array.Copy(ResamlplerBuffer, mShortFrameRecord, mFrameSize);
            }
            ShortArrayToFloatArray(mShortFrameRecord, (uint)mShortFrameRecord.Length, ref mFrameRecord);
        }
        #endregion

        #endregion

        #region Util
        /// <summary>
        /// Scales floats in the -1..1 range by 32768 into 16-bit samples. The target array is
        /// reallocated when its length differs, which is why it is passed by ref.
        /// </summary>
        private static int FloatArrayToShortArray(float[] floatArray, uint floatArray_length, ref short[] resultShortArray)
        {
            if (resultShortArray == null || resultShortArray.Length != floatArray_length)
            {
                resultShortArray = new short[floatArray_length];
            }

            for (long i = 0; i < floatArray_length; i++)
            {
                resultShortArray[i] = (short)(floatArray[i] * 32768f);
            }

            return resultShortArray.Length;
        }
        /// <summary>
        /// This is the inverse scaling, dividing by 32768, with the same reallocation rule.
        /// </summary>
        public static int ShortArrayToFloatArray(short[] shortArray, uint shortArray_length, ref float[] resultFloatArray)
        {
            if (resultFloatArray == null || resultFloatArray.Length != shortArray_length)
            {
                resultFloatArray = new float[shortArray_length];
            }

            for (long i = 0; i < shortArray_length; i++)
            {
                float f = (float)(shortArray[i] / 32768f);
                resultFloatArray[i] = f;
            }

            return resultFloatArray.Length;
        }
        /// <summary>
        /// Packs the value as an unsigned 16-bit number, low byte first; for example, 300 becomes
        /// {44, 1}.
        /// </summary>
        public static byte[] FloatToByteArray(float _float)
        {
            byte[] _byteArray = new byte[2];
            ushort _value = (ushort)_float;
            byte high = (byte)(_value >> 8);
            byte low = (byte)(_value & 0xFF);
            _byteArray[0] = low;
            _byteArray[1] = high;
            return _byteArray;
        }
        /// <summary>
        /// Combines the bytes little-endian, so {0x34, 0x12} gives 0x1234.
        /// </summary>
        public static short BytesToShort(byte[] arr)
        {
            int result = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                result |= (arr[i] << 8 * i);
            }
            return (short)result;
        }
        #endregion
    }
}
