// Stand-in for the LoopScrollRect plug-in's UnityEngine.UI.LoopScrollSendIndexSource (fills a cell by sending it ScrollCellIndex with the index).
namespace UnityEngine.UI
{
    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

        private LoopScrollSendIndexSource()
        {
        }

        public override void ProvideData(Transform transform, int idx)
        {
            CellMessages.Send(transform.gameObject, "ScrollCellIndex", idx);
        }
    }
}
