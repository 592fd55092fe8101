// Stand-in for Unity's UnityEngine.Video.VideoPlayer (plays a video clip; it keeps the clip, nothing is shown).
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }

        public void Play()
        {
        }
    }
}
