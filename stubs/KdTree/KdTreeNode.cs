// Stand-in for the KdTree library's KdTreeNode<TKey, TValue> (one point of the tree and its value).
namespace KdTree
{
    public class KdTreeNode<TKey, TValue>
    {
        internal KdTreeNode(TKey[] point, TValue value)
        {
            Point = point;
            Value = value;
        }

        internal TKey[] Point { get; private set; }

        public TValue Value { get; private set; }
    }
}
