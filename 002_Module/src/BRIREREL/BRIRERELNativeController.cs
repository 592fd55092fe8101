/*
 * Gives the app one object for platform features, with each method branching on BRIRERELPlatform.
 * Only the macOS branches call native code. Choosing the Wi-Fi settings page opens the network
 * panel, and the open and save file panels report back through callbacks that are moved to the
 * main thread before OnOpenFiles or OnSaveFileResult is raised. Every other query returns a fixed
 * value and every other action does nothing, and no other event declared here is raised by this
 * class.
 */
using System;
using System.Collections.Generic;
using BRIREREL.Foundations;
using BRIREREL.Native;
using BRIREREL.Native.Android;
using BRIREREL.Native.iOS;

namespace BRIREREL
{
    public class BRIRERELNativeController
    {
        public event Action AppDidEnterBackground;
        public event Action AppDidEnterForeground;
        public event Action AppWillBecomeActive;
        public event Action AppWillBecomeInactive;

        public event Action<int> OnWLANWiFiSelectedCallback;
        public event Action<List<BRIRERELWiFiSSIDInfo>> OnWLANWiFiListUpdated;
        public event Action<List<string>> OnOpenFiles;
        public event Action<BRIRERELNativeResult> OnSaveFileResult;
        public event Action<BRIRERELNativeResult> OnShareFileResult;
        public event Action<bool> OnRequestMicroPhonePermissionCallback;
        public event Action<bool> OnRequestLocationPermissionCallback;
        public event Action<bool> OnRequestReadStoragePermissionCallback;
        public event Action<bool> OnRequestWriteStoragePermissionCallback;
        public event Action OnUserTakeScreenshot;

        public BRIRERELNativeController()
        {
            // Native initialisation runs on construction, so this object must exist before the
            // BRIRERELNative.MacOS calls below are used.
            BRIRERELNative.Init();
        }

        private void OniOSAppStatusChanged(Native.iOS.AppStatus status)
        {

        }

        private void OnAndroidAppStatusChanged(Native.Android.AppStatus status)
        {
        }

        /// <summary>
        /// Every platform branch falls through to this line, so callers get "0".
        /// </summary>
        public string GetBuildVersion()
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }
            return "0";
        }

        /// <summary>
        /// Every platform falls through to null, so callers must handle a null country code.
        /// </summary>
        public string GetCountryCodeFromSIM()
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns true on every platform, Android included.
        /// </summary>
        public bool GetIsMobileSupport5G()
        {
            if (BRIRERELPlatform.Android)
            {
            }

            return true;
        }

        public void PerformVibrate(BRIRERELSystemSoundID soundId)
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }
        }

        /// <summary>
        /// Only the Wifi page on macOS has an effect; any other page or platform leaves this call
        /// doing nothing.
        /// </summary>
        public void OpenSettingsView(BRIRERELOpenAppSettingPage page)
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }
            else if (BRIRERELPlatform.MacOS)
            {
                if (page == BRIRERELOpenAppSettingPage.Wifi)
                {
                    BRIRERELNative.MacOS.ShowNetworkPanel();
                }
            }
        }

        /// <summary>
        /// Every platform, Windows and macOS included, gets 0.
        /// </summary>
        public int GetNotchHeight()
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {

            }
            else if (BRIRERELPlatform.Windows)
            {

            }
            else if (BRIRERELPlatform.MacOS)
            {

            }
            return 0;
        }

        /// <summary>
        /// Returns 0 on every platform.
        /// </summary>
        public int GetBrightness()
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {

            }
            return 0;
        }

        /// <summary>
        /// The brightness value is ignored on all platforms.
        /// </summary>
        public void SetBrightness(int brightness)
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {

            }
        }

        public void ShowWindow() {
            if (BRIRERELPlatform.Windows) {
            }
        }

        public void HideWindow() {
            if (BRIRERELPlatform.Windows) {
            }
        }

        /// <summary>
        /// iOS and Android fall through to Unity's SystemInfo.deviceModel like any other platform;
        /// only macOS returns the fixed "Apple".
        /// </summary>
        public string GetBrand()
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {

            }
            else if (BRIRERELPlatform.MacOS)
            {
                return "Apple";
            }
            return UnityEngine.SystemInfo.deviceModel;
        }

        /// <summary>
        /// Only macOS opens a panel. A result other than Success raises nothing, so subscribers get
        /// no notice of it.
        /// </summary>
        public void ShowOpenFileDialog(string fileType)
        {
            if (BRIRERELPlatform.Android)
            {

            }
            else if (BRIRERELPlatform.MacOS)
            {
                BRIRERELNative.MacOS.ShowOpenFilePanel(fileType, (result, filePaths) =>
                {
                    if (result == BRIRERELNativeResult.Success)
                    {
                        MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                        {
                            // A new list is built from the returned paths, so subscribers can
                            // change it without affecting the panel's array.
                            OnOpenFiles?.Invoke(new List<string>(filePaths));
                        });
                    }
                });
            }
            else if (BRIRERELPlatform.Windows)
            {

            }
        }

        public void ShowSaveFileDialog(string filePath)
        {
            // Unlike the open dialog, every result, success or not, is forwarded to
            // OnSaveFileResult on the main thread.
            Action<BRIRERELNativeResult> resultCallback = (BRIRERELNativeResult result) =>
            {
                MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                {
                    OnSaveFileResult?.Invoke(result);
                });
            };
            // On Windows nothing happens, so the callback is never used and OnSaveFileResult is
            // not raised.
            if (BRIRERELPlatform.Windows)
            {

            }
            else if (BRIRERELPlatform.MacOS)
            {
                BRIRERELNative.MacOS.ShowSaveFilePanel(filePath, resultCallback);
            }
        }

        public void ShowShareFile(string filePath)
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {
            }
        }

        public void SaveToLocalAlbum(string filePath)
        {
            if (BRIRERELPlatform.Android)
            {
            }
        }

        /// <summary>
        /// Returns false on every platform.
        /// </summary>
        public bool GetLocationServiceEnbled()
        {
            if (BRIRERELPlatform.IOS)
            {

            }
            else if (BRIRERELPlatform.Android)
            {

            }

            return false;
        }

        /// <summary>
        /// Returns true on every platform.
        /// </summary>
        public bool GetMicroPhoneEnabled()
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }

            return true;
        }

        /// <summary>
        /// Returns true on every platform, Android included.
        /// </summary>
        public bool GetReadStorageEnabled()
        {
            if (BRIRERELPlatform.Android)
            {

            }

            return true;
        }

        /// <summary>
        /// Returns true on every platform, Android included.
        /// </summary>
        public bool GetWriteStorageEnabled()
        {
            if (BRIRERELPlatform.Android)
            {
            }

            return true;
        }

        /// <summary>
        /// Does nothing on any platform, and OnRequestMicroPhonePermissionCallback is not raised;
        /// the location and storage requests below behave the same way with their events.
        /// </summary>
        public void RequestMicroPhonePermission()
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {

            }
        }

        public void RequestLocationPermission()
        {
            if (BRIRERELPlatform.IOS)
            {
            }
            else if (BRIRERELPlatform.Android)
            {
            }
        }

        public void RequestReadStoragePermission()
        {
            if (BRIRERELPlatform.Android)
            {
            }
        }

        public void RequestWriteStoragePermission()
        {
            if (BRIRERELPlatform.Android)
            {
            }
        }

        /// <summary>
        /// The listen flag has no effect on any platform, and OnUserTakeScreenshot is not raised.
        /// </summary>
        public void ListenUserTakeScreenshot(bool listen)
        {
            if (BRIRERELPlatform.IOS)
            {
            }
        }
    }
}
