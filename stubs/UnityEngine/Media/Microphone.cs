// Stand-in for Unity's UnityEngine.Microphone (one device that records a 440 Hz tone it makes, as the simulated time passes).
namespace UnityEngine
{
    public static class Microphone
    {
        private const string kDeviceName = "Tone microphone";
        private const float kToneFrequency = 440f;

        private static AudioClip sClip;
        private static bool sLoop;
        private static float sStartTime;

        public static string[] devices
        {
            // Unity lists the machine's real input devices; this stub always lists this one name.
            get { return new[] { kDeviceName }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            // The device name is not used, and the whole clip holds the tone as soon as recording
            // starts; in Unity the samples come from the named device and fill the clip as
            // recording goes on.
            AudioClip clip = AudioClip.Create(kDeviceName, lengthSec * frequency, 1, frequency, false);
            float[] tone = new float[clip.samples];
            for (int i = 0; i < tone.Length; i++)
            {
                tone[i] = 0.5f * Mathf.Sin(2f * Mathf.PI * kToneFrequency * i / frequency);
            }
            clip.SetData(tone, 0);
            sClip = clip;
            sLoop = loop;
            sStartTime = Time.realtimeSinceStartup;
            return clip;
        }

        public static void End(string deviceName)
        {
            sClip = null;
        }

        // A clip that does not loop stops recording when it is full.
        public static bool IsRecording(string deviceName)
        {
            return sClip != null && (sLoop || RecordedSamples() < sClip.samples);
        }

        public static int GetPosition(string deviceName)
        {
            if (sClip == null)
            {
                return 0;
            }
            int recorded = RecordedSamples();
            return sLoop ? recorded % sClip.samples : Mathf.Min(recorded, sClip.samples);
        }

        // 0 and 0: the device takes any sampling rate.
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        private static int RecordedSamples()
        {
            return (int)((Time.realtimeSinceStartup - sStartTime) * sClip.frequency);
        }
    }
}
