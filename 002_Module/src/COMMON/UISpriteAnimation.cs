/*
 * Play and PlayReverse set a step of +1 or -1 and show the starting frame; Update then advances
 * one frame per 1/mFramesPerSecond seconds of accumulated time. Past an end it wraps to the
 * opposite end when looping, or stops on the current frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace COMMON
{
    /// <summary>
    /// Plays its sprites as frames on the Image, forwards or backwards, looping or stopping on
    /// the last frame; Stop goes back to the first.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class UISpriteAnimation : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] mSprites = new Sprite[0];

        [SerializeField]
        private float mFramesPerSecond = 10;

        [SerializeField]
        private bool mLoop = true;

        private bool mIsPlaying;
        private int mStep;
        private int mFrame;
        private float mFrameTime;

        public void Play()
        {
            Begin(1);
        }

        public void PlayReverse()
        {
            Begin(-1);
        }

        public void Stop()
        {
            mIsPlaying = false;
            ShowFrame(0);
        }

        private void Begin(int step)
        {
            mStep = step;
            mFrameTime = 0;
            // With no sprites playback never starts, and ShowFrame ignores the out-of-range index.
            mIsPlaying = mSprites.Length > 0;
            ShowFrame(step > 0 ? 0 : mSprites.Length - 1);
        }

        private void Update()
        {
            // A zero or negative rate freezes on the current frame.
            if (!mIsPlaying || mFramesPerSecond <= 0)
            {
                return;
            }
            mFrameTime += Time.deltaTime;
            // At 10 fps a 0.25 s frame runs this loop twice, leaving 0.05 s for the next Update.
            while (mIsPlaying && mFrameTime >= 1 / mFramesPerSecond)
            {
                mFrameTime -= 1 / mFramesPerSecond;
                int next = mFrame + mStep;
                if (next < 0 || next >= mSprites.Length)
                {
                    if (!mLoop)
                    {
                        mIsPlaying = false;
                        return;
                    }
                    next = mStep > 0 ? 0 : mSprites.Length - 1;
                }
                ShowFrame(next);
            }
        }

        private void ShowFrame(int frame)
        {
            if (frame < 0 || frame >= mSprites.Length)
            {
                return;
            }
            mFrame = frame;
            GetComponent<Image>().sprite = mSprites[frame];
        }
    }
}
