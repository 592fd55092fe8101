/*
 * Declares six public static long IDs, numbered 0 to 5, for starting, stopping and playing sound
 * and video recordings.
 */
namespace BRIREREL
{
    public sealed class BRIRERELCommonTestID
    {
        public static long StartRecordSound = 0;
        public static long StopRecordSound = 1;
        public static long PlayRecordSound = 2;
        public static long StartRecordVideo = 3;
        public static long StopRecordVideo = 4;
        public static long PlayRecordVideo = 5;
    }
}
