/*
 * Pair of two values in public fields that can be reassigned.
 */
namespace COMMON
{
    public class MyTuple<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public MyTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
