/*
 * Plays custom Opus audio sent through the event machine and reports playback progress. A play
 * request hands a buffer of length-prefixed Opus packets to a worker thread. The thread unpacks
 * and decodes every packet into a 960-sample mono frame, then joins all frames into one float
 * array. It then dispatches to the main thread, which builds an AudioClip and passes it to the lab
 * manager to play. Once that dispatch sets AudioIsPlaying, update() polls the manager's
 * AudioSource and reports a percentage to the stored callback until playback ends.
 */
using System;
using System.Collections.Generic;
using BRIREREL.Foundations;
using Concentus.Structs;
using LOGIC;
using UnityEngine;

namespace Module.LAB.System
{
    public class SystemDspAudio : ISystem
    {
        private bool mIsConnection;
        /// <summary>
        /// Samples per decoded Opus frame. It is both the decoder output size and the stride in the
        /// joined clip buffer. At 48000 Hz, 960 samples are 20 ms, so 50 frames make one second of
        /// audio.
        /// </summary>
        public static int mFrameSize = 960;
        public static int mSamplingRate = 48000;
        public static int mBitRate = 12000;
        /// <summary>
        /// Real time (Time.realtimeSinceStartup) of the last progress report, used to throttle
        /// reports to about two per second.
        /// </summary>
        private float LastUpdateProgressTime;
        /// <summary>
        /// Set on the main thread when a clip starts playing and cleared once 100% has been
        /// reported; update() polls progress only while it is true.
        /// </summary>
        private bool AudioIsPlaying = false;
        /// <summary>
        /// Progress sink supplied with the play request; it receives 0..100.
        /// </summary>
        private Action<int> ProgressCallback;
        /// <summary>
        /// Created lazily on the first decoded packet as a 48 kHz mono decoder and reused by every
        /// later play request.
        /// </summary>
        private OpusDecoder mOpusDecoder;
        /// <summary>
        /// Decoded frames of the current request; each entry is a full mFrameSize array. It is
        /// created on the main thread and then cleared and filled by the worker under Decodelock.
        /// </summary>
        private List<short[]> DecodeAudioList;

        public void start()
        {
            COMMON.EventMachine.Register(LABEventID.PlayCustomAudio, PlayAudio);
            COMMON.EventMachine.Register(LABEventID.StopCustomAudio, StopCustomAudo);
        }

        public void update()
        {
            if (AudioIsPlaying)
            {
                UpdateAudioPlayProgress();
            }
        }

        public void stop()
        {
            COMMON.EventMachine.Unregister(LABEventID.PlayCustomAudio, PlayAudio);
            COMMON.EventMachine.Unregister(LABEventID.StopCustomAudio, StopCustomAudo);
        }

        private void UpdateAudioPlayProgress()
        {
            // Playback state is read from the lab manager's AudioSource; when there is no source
            // or no clip, nothing is reported this frame.
            AudioSource audioSource = Singleton<COMMON.BRIRERELLabManager>.Instance.GetAudioSource();
            if (audioSource != null && audioSource.clip != null)
            {
                float currentTime = (float)audioSource.time;
                float totalTime = (float)audioSource.clip.length;
                int percent = 0;
                if (currentTime >= 0 && totalTime > 0)
                {
                    // Integer percentage of elapsed over total time; for example 3.0 s of a 12.0 s
                    // clip gives 25.
                    percent = (int)(currentTime * 100 / totalTime);
                }

                // A report is sent when 0.5 s have passed since the last one, or at once when 100%
                // is reached.
                if (Time.realtimeSinceStartup - LastUpdateProgressTime >= 0.5f || percent >= 100)
                {
                    LastUpdateProgressTime = Time.realtimeSinceStartup;
                    // A source that has stopped counts as finished even if its time never reached
                    // the clip length, so the final report is always 100.
                    if (!audioSource.isPlaying)
                    {
                        percent = 100;
                    }

                    ProgressCallback?.Invoke(percent);
                    BRIREREL.Foundations.Debuger.Log("log_ver1.0", new[] { "UpdateAudioPlayProgress------>:" + percent });

                    if (percent >= 100)
                    {
                        AudioIsPlaying = false;
                    }
                }
            }
        }

        /// <summary>
        /// Serialises decode threads so that two play requests cannot clear or fill DecodeAudioList
        /// at the same time.
        /// </summary>
        object Decodelock = new object();

        private void StopCustomAudo(params object[] args)
        {
            Singleton<COMMON.BRIRERELLabManager>.Instance.StopAudio();
        }

        private void PlayAudio(params object[] args)
        {
            // Expected args: [0] a format string, [1] the packet buffer, [2] an Action<int>
            // progress callback. Formats other than "opus" are ignored.
            if (((string)args[0]).Equals("opus"))
            {
                StartDecode((byte[])args[1]);
                // The callback is stored after the decode thread starts. Progress is only read
                // once the main-thread dispatch has started playback, so it is in place by then.
                ProgressCallback = (Action<int>)args[2];
            }
        }
        void DecodeOnFrame(byte[] compressedPacket, int lenght)
        {
            if (mOpusDecoder == null)
            {
                mOpusDecoder = new OpusDecoder(mSamplingRate, 1);
            }

            // A new full-size array per frame, since each frame is kept in the list.
            short[] byte1 = new short[mFrameSize];
            // Decodes one packet into up to 960 samples without forward error correction.
            mOpusDecoder.Decode(compressedPacket, 0, lenght, byte1, 0, mFrameSize, false);

            DecodeAudioList.Add(byte1);
        }

        private void StartDecode(byte[] filedata, bool isLoop = false)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", new string[] { "StartDecode" });
            if (DecodeAudioList == null)
            {
                DecodeAudioList = new List<short[]>();
            }

            // 使用线程解码
            global::System.Threading.Thread readThread = new global::System.Threading.Thread(StartDecodeThread);
            // Decoding runs off the main thread; StartDecode returns right away and the clip is
            // built later by a main-thread dispatch.
            readThread.Start(new DecodeParam(filedata, isLoop));
        }

        static short BytesToShort(byte[] arr)
        {
            int value = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                // Little-endian assembly; for example bytes {0x10, 0x02} give 0x0210 = 528.
                value |= arr[i] << (8 * i);
            }
            return (short)value;
        }

        private void StartDecodeThread(object oroccess)
        {
            DecodeParam param = (DecodeParam)oroccess;
            lock (Decodelock)
            {
                // Cleared under the lock, so a new play request discards only the frames of a
                // clip already assembled.
                DecodeAudioList.Clear();
                // Raw Opus packets split out of the buffer before any decoding.
                List<byte[]> audioList = new List<byte[]>();
                //解析录音包
                if (param.filedata != null)
                {
                    byte[] data = param.filedata;
                    byte[] indByte = new byte[2];
                    int index = 0;
                    //数据拆包
                    if (data != null)
                    {
                        // Each packet is a 2-byte little-endian length followed by that many
                        // bytes; parsing stops when fewer than three bytes remain.
                        while (index < data.Length - 2)
                        {
                            Array.Copy(data, index, indByte, 0, 2);
                            index += 2;
                            int length = BytesToShort(indByte);
                            // A length that runs past the buffer end ends parsing; the packets
                            // already read are still decoded.
                            if (index + length > data.Length)
                            {
                                break;
                            }
                            byte[] indData = new byte[length];
                            Array.Copy(data, index, indData, 0, length);
                            index += length;
                            audioList.Add(indData);
                        }
                    }
                }
                foreach (byte[] packet in audioList)
                {
                    DecodeOnFrame(packet, packet.Length);
                }

                // Nothing was decoded, so no clip is made and AudioIsPlaying keeps its current
                // value.
                if (DecodeAudioList.Count <= 0)
                {
                    BRIREREL.Foundations.MonoSingleton<BRIREREL.Foundations.BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                    {
                    });
                    return;
                }
                // Total sample count: frames × 960, for example 50 frames give 48000 samples.
                float[] clipdata = new float[mFrameSize * DecodeAudioList.Count];
                float[] tempInfo = new float[mFrameSize];
                for (int i = 0; i < DecodeAudioList.Count; i++)
                {
                    // Each frame is converted to floats in a reused buffer, then copied into the
                    // clip buffer at offset i × 960.
                    RecordAudio.RecordAudioComponent.ShortArrayToFloatArray(DecodeAudioList[i], (uint)DecodeAudioList[i].Length, ref tempInfo);
                    Array.Copy(tempInfo, 0, clipdata, i * mFrameSize, mFrameSize);
                }

                // Unity objects must be created on the main thread, so building the clip and
                // starting playback is dispatched there.
                BRIREREL.Foundations.MonoSingleton<BRIREREL.Foundations.BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                {
                    // One channel at mSamplingRate, not streamed; the whole buffer is set in one
                    // call.
                    AudioClip audioClip = AudioClip.Create("temp", clipdata.Length, 1, mSamplingRate, false);
                    audioClip.SetData(clipdata, 0);
                    Singleton<COMMON.BRIRERELLabManager>.Instance.PlayAudio(audioClip);
                    // Turns on progress polling in update().
                    AudioIsPlaying = true;
                });
            }
        }

        /// <summary>
        /// Bundles the buffer and loop flag into the single object the thread start method accepts.
        /// </summary>
        class DecodeParam
        {
            public byte[] filedata;
            public bool mode;

            public DecodeParam(byte[] pFiledata, bool isLoop)
            {
                filedata = pFiledata;
                mode = isLoop;
            }
        }
    }
}
