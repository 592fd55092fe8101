// Stand-in for the Post Processing Stack's UnityEngine.PostProcessing.PostProcessingBehaviour (applies a profile's image effects to a camera; nothing is drawn).
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile { get; set; }
    }
}
