/*
 * Unity component that owns three controllers and exposes them through a static instance. Awake
 * sets the instance and creates the controllers, and the getters hand them out. OnDestroy tears
 * down the activation controller and removes the album controller from the bridge's event
 * handlers.
 */
using BRIREREL.Robot.Service.Internal;
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// Holds the platform, activation and local album controllers, made when the component wakes (after the
    /// service manager has started the bridge they register with).
    /// </summary>
    public class BRIRERELControllerManager : MonoBehaviour
    {
        private static BRIRERELControllerManager mInstance;

        private BRIRERELNativeController mNativeController;
        private BRIRERELActivationController mActivationController;
        private BRIRERELLocalAlbumController mLocalAlbumController;

        /// <summary>
        /// Null until a manager has woken, and null again after that manager is destroyed.
        /// </summary>
        public static BRIRERELControllerManager Instance()
        {
            return mInstance;
        }

        public BRIRERELNativeController GetNativeController()
        {
            return mNativeController;
        }

        public BRIRERELActivationController GetActivationController()
        {
            return mActivationController;
        }

        public BRIRERELLocalAlbumController GetLocalAlbumController()
        {
            return mLocalAlbumController;
        }

        private void Awake()
        {
            mInstance = this;
            mNativeController = new BRIRERELNativeController();
            mActivationController = new BRIRERELActivationController();
            mLocalAlbumController = new BRIRERELLocalAlbumController();
        }

        private void OnDestroy()
        {
            mActivationController.Destroy();
            BRIRERELUnityBridge.Instance().UnregisterEventHandler(mLocalAlbumController);
            // Only the current instance clears the static, so destroying a replaced manager leaves
            // the newer instance in place.
            if (mInstance == this)
            {
                mInstance = null;
            }
        }
    }
}
