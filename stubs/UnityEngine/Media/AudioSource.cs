// Stand-in for Unity's UnityEngine.AudioSource (plays a clip: it counts as playing until the clip's length has passed in simulated time; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool mPlaying;
        private float mStartTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.time - mStartTime < clip.length); }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!mPlaying || clip == null || clip.length <= 0f)
                {
                    return 0f;
                }
                float elapsed = Time.time - mStartTime;
                return loop ? elapsed % clip.length : Mathf.Min(elapsed, clip.length);
            }
            set { mStartTime = Time.time - value; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            mPlaying = true;
            mStartTime = Time.time;
        }

        public void Stop()
        {
            mPlaying = false;
        }

        // A one-shot sound plays over the clip of the source without changing it.
        public void PlayOneShot(AudioClip clip)
        {
        }

        // As in Unity: a "One shot audio" object plays the clip at the position and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                return;
            }
            GameObject host = new GameObject("One shot audio");
            host.transform.position = position;
            AudioSource source = host.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(host, clip.length);
        }
    }
}
