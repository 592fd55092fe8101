using System;

namespace BRIREREL.Robot.Service
{
    /// <summary>
    /// Listeners of the robot's video: raw frames and the transfer speed. The link draws the video itself
    /// through the camera's render event (BRIRERELCamera) and hands no frames or speed to this side, so the
    /// listeners are kept but not called.
    /// </summary>
    public class BRIRERELVideoController
    {
        /// <summary>
        /// Transfer speed in bytes per second.
        /// </summary>
        public Action<int> mVideoTransferSpeed;

        private Action<byte[]> mVideoDataListeners;

        public void startListenVideoData(Action<byte[]> listener)
        {
            mVideoDataListeners += listener;
        }

        public void stopListenVideoData(Action<byte[]> listener)
        {
            mVideoDataListeners -= listener;
        }
    }
}
