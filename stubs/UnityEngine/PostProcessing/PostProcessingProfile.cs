// Stand-in for the Post Processing Stack's UnityEngine.PostProcessing.PostProcessingProfile (an asset of image effect settings; its content is not written).
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object
    {
    }
}
