// Stand-in for the KdTree library's KdTree.Math.IntMath (key arithmetic for int coordinates).
namespace KdTree.Math
{
    public class IntMath : ITypeMath<int>
    {
        public int Compare(int a, int b)
        {
            return a.CompareTo(b);
        }

        public double Difference(int a, int b)
        {
            return (double)a - b;
        }
    }
}
