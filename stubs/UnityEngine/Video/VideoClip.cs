// Stand-in for Unity's UnityEngine.Video.VideoClip (a video asset; videos are not written).
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
    }
}
