/*
 * Sound play modes: 0 stops playback and 1 plays a file.
 */
namespace BRIREREL
{
    public enum BRIRERELPlaySoundMode
    {
        Stop = 0,
        PlayFile = 1,
    }
}
