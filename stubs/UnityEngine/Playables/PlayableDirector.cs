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

        public PlayState state { get { return mPlaying ? PlayState.Playing : PlayState.Paused; } }

        /// <summary>No timeline asset is held, so the stand-in's timeline has no end of its own.</summary>
        public double duration { get { return double.PositiveInfinity; } }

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

    public enum PlayState
    {
        Paused,
        Playing
    }
}
