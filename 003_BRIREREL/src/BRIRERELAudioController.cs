using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// Whether the robot's sound should play in the app: while the video screen asks for it and the user's
    /// audio setting is on. The link plays the sound itself and hands none to this side.
    /// </summary>
    public class BRIRERELAudioController : MonoBehaviour
    {
        private static BRIRERELAudioController mInstance;

        private bool mIsPlaying;
        private bool mAudioSwitch = true;

        public static BRIRERELAudioController Instance()
        {
            return mInstance;
        }

        public void StartPlayAudio()
        {
            mIsPlaying = true;
        }

        public void StopPlayAudio()
        {
            mIsPlaying = false;
        }

        public void SettingAudioSwitch(bool isOn)
        {
            mAudioSwitch = isOn;
        }

        private void Awake()
        {
            mInstance = this;
        }

        private void OnDestroy()
        {
            if (mInstance == this)
            {
                mInstance = null;
            }
        }
    }
}
