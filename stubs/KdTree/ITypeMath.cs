// Stand-in for the KdTree library's key arithmetic interface (what the tree needs to compare and measure keys).
namespace KdTree
{
    public interface ITypeMath<T>
    {
        int Compare(T a, T b);

        /// <summary>
        /// a - b as a double, so squared distances of large keys do not overflow T.
        /// </summary>
        double Difference(T a, T b);
    }
}
