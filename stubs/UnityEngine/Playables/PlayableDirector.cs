// Stand-in for Unity's UnityEngine.Playables.PlayableDirector (plays a timeline: its time runs on simulated time while playing; the timeline itself is not written).
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private double mTime;
        private bool mPlaying;
        private float mPlayStart;

        public double time
        {
            get { return mPlaying ? mTime + (Time.time - mPlayStart) : mTime; }
            set
            {
                mTime = value;
                mPlayStart = Time.time;
            }
        }

        public void Play()
        {
            if (mPlaying)
            {
                return;
            }
            mPlaying = true;
            mPlayStart = Time.time;
        }

        public void Pause()
        {
            mTime = time;
            mPlaying = false;
        }
    }
}
