/*
 * Numbered 0 to 2, with BOTH as the last member at 2.
 */
namespace BRIREREL
{
    public enum DJISDRFreqBand
    {
        FB_2_4G = 0,
        FB_5_8G = 1,
        BOTH = 2,
    }
}
