// Stand-in for UnityEngine.AudioClip: sound samples held in memory (nothing is played).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] mData;
        private int mSamples;
        private int mChannels;
        private int mFrequency;

        // A blank placeholder (a missing sound asset): one second of silence.
        internal AudioClip() : this(1, 44100)
        {
        }

        private AudioClip(int channels, int frequency)
        {
            mChannels = channels;
            mFrequency = frequency;
            mSamples = frequency;
            mData = new float[mSamples * channels];
        }

        public float length
        {
            get { return mFrequency == 0 ? 0f : (float)mSamples / mFrequency; }
        }

        public int samples
        {
            get { return mSamples; }
        }

        public int channels
        {
            get { return mChannels; }
        }

        public int frequency
        {
            get { return mFrequency; }
        }

        /// <summary>
        /// stream is ignored and no argument is checked: Unity throws ArgumentException for a
        /// length, channel count or frequency of zero or less, while here a zero length just gives
        /// an empty clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip(channels, frequency);
            clip.name = name;
            clip.mSamples = lengthSamples;
            clip.mData = new float[lengthSamples * channels];
            return clip;
        }

        // Reads from offsetSamples on, wrapping round the end of the clip as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (mData.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * mChannels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = mData[(start + i) % mData.Length];
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (mData.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * mChannels;
            for (int i = 0; i < data.Length; i++)
            {
                mData[(start + i) % mData.Length] = data[i];
            }
            return true;
        }
    }
}
