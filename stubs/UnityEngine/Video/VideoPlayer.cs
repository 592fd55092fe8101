// Stand-in for Unity's UnityEngine.Video.VideoPlayer (plays a video clip or the file at url; it keeps them, nothing is shown).
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }

        public string url { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
