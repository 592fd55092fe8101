// Stand-in for the LoopScrollRect plug-in's UnityEngine.UI.LoopScrollDataSource (fills a cell for a data index).
namespace UnityEngine.UI
{
    public abstract class LoopScrollDataSource
    {
        public abstract void ProvideData(Transform transform, int idx);
    }
}
