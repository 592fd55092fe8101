/*
 * Holds one indexed block of float audio samples plus a validity flag.
 */
namespace BRIREREL.Robot.Advance
{
    public class AudioData
    {
        public int mIndex;
        public float[] mData;
        public bool mIsValid = true;
    }
}
