/*
 * Full-screen web page view built on a native web view object. Awake scales top margins for
 * landscape and portrait, creates the web view inside the WebPage child, and registers for
 * Event_LoadWebPage and network reachability. It also hides the camera named "Main Camera" and
 * saves the screen orientation. The last requested URL is remembered and reloaded when the network
 * returns, and the NetworkError child replaces the page while offline. Update switches between the
 * two margins when the screen width changes. OnDestroy unregisters, destroys the web view,
 * restores the camera, and returns the screen to landscape-only autorotation.
 */
#region

using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using UI;
using UnityEngine;
using Debuger = BRIREREL.Foundations.Debuger;
using EventMachine = COMMON.EventMachine;

#endregion

namespace Module.WebPage.View
{
    public class ViewWebPage : MonoBehaviour
    {
        /// <summary>
        /// Only requests the module close. Camera and orientation are restored later, in OnDestroy.
        /// </summary>
        public void OnBackButtonClick()
        {
            #region

            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_WebPage);

            #endregion
        }

        private void OnDestroy()
        {
            #region

            EventMachine.Unregister(CommonEventID.Event_LoadWebPage, OnLoadWebPage);
            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged -= OnReachabilityChanged;
            m_webView.DestroyMobileWebViewObject();
            if (mMainCamera != null) mMainCamera.gameObject.SetActive(true);
            // A landscape orientation is assigned back to itself; any other orientation reverts to
            // the one saved in Awake. The lines after this then allow only the two landscape
            // orientations and hand control back to autorotation.
            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            else if (Screen.orientation == ScreenOrientation.LandscapeRight)
                Screen.orientation = ScreenOrientation.LandscapeRight;
            else Screen.orientation = OldOrientation;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.orientation = ScreenOrientation.AutoRotation;

            #endregion
        }

        private void Awake()
        {
            #region

            ScreenSizeDelta = GameObject.Find("UIViewRoot").GetComponent<RectTransform>().sizeDelta;

            var DefaultLogicWidth = 1920;
            var DefaultLogicHeight = 1080;
            var DefaultTopMarginLandscapeHeight = 120; // 横屏时上部距离
            var DefaultTopMarginPortraitWidth = 80; // 竖屏时上部距离

            float landscapeTopMargin = DefaultTopMarginLandscapeHeight;
            float portraitTopMargin = DefaultTopMarginPortraitWidth;

            // The 16:9 ratio. Wider screens scale both margins from height, narrower ones from
            // width. On 2400x1080 (ratio 2.22), landscape is 120/1080*1080=120 and portrait is
            // 80/1920*2400=100. On 1920x1200 (ratio 1.6), landscape is 120/1920*1920=120 and
            // portrait is 80/1080*1200=88.
            const float g_Screen_Ratio = 1.77777779f;


            if (Screen.width * 1f / Screen.height > g_Screen_Ratio)
            {
                DefaultTopMarginLandscape =
                    (int) (landscapeTopMargin / DefaultLogicHeight * Screen.height);
                DefaultTopMarginPortrait = (int) (portraitTopMargin / 1920f * Screen.width);
            }
            else
            {
                DefaultTopMarginLandscape = (int) (landscapeTopMargin / DefaultLogicWidth * Screen.width);
                DefaultTopMarginPortrait = (int) (portraitTopMargin / 1080f *
                                                  Screen.height);
            }

            networkErrorTran = transform.Find("NetworkError");
            CreateWebView(transform.Find("WebPage").GetComponent<RectTransform>());
            EventMachine.Register(CommonEventID.Event_LoadWebPage, OnLoadWebPage);

            BRIRERELNetworkManager.DefaultManager().OnReachabilityChanged += OnReachabilityChanged;
            // Called once right away so the view matches the current reachability. The call needs
            // m_webView and networkErrorTran, so it must come after both are set above.
            OnReachabilityChanged(BRIRERELNetworkManager.DefaultManager().InternetReachable);

            // Camera.allCameras lists only enabled cameras. Just the first one named "Main Camera"
            // is disabled, and if none exists mMainCamera stays null.
            foreach (var cam in Camera.allCameras)
                if (cam.name == "Main Camera")
                {
                    mMainCamera = cam;
                    mMainCamera.gameObject.SetActive(false);
                    break;
                }

            OldOrientation = Screen.orientation;

            #endregion
        }

        private void CreateWebView(RectTransform pParent)
        {
            #region

            m_webView = new BRIRERELWebViewObject("WebView", pParent);
            m_webView.Init(delegate(string msg) { Debuger.Log("log_ver1.0", new[] {"rreceive " + msg}); }, false, "",
                delegate(string msg)
                    { Debug.LogError(string.Format("CallOnError[{0}]", msg)); },
                delegate(string msg)
                    { Debug.Log(string.Format("CallOnLoaded[{0}]", msg)); });
            // Starts with the landscape margin, matching isPortrait's initial false.
            m_webView.SetMargins(0, DefaultTopMarginLandscape, 0, 0);
            m_webView.SetVisibility(true);

            #endregion
        }

        private void LoadURL(string url)
        {
            #region

            if (!string.IsNullOrEmpty(url)) m_webView.LoadURL(url);

            #endregion
        }

        #region  Live

        #endregion

        #region

        private void OnLoadWebPage(params object[] args)
        {
            #region

            var url = (string) args[0];

            // Stored even when empty, which clears the URL that OnReachabilityChanged would reload
            // on reconnect.
            URL = url;

            if (!string.IsNullOrEmpty(url))
                LoadURL(url);

            #endregion
        }

        private void OnReachabilityChanged(bool reachable)
        {
            #region

            if (reachable)
            {
                networkErrorTran.gameObject.SetActive(false);
                m_webView.SetVisibility(true);

                // Reloads the remembered page after connectivity returns, because the page may
                // have failed while offline.
                if (!string.IsNullOrEmpty(URL))
                    LoadURL(URL);
            }
            else
            {
                networkErrorTran.gameObject.SetActive(true);
                m_webView.SetVisibility(false);
            }

            #endregion
        }

        private void Start()
        {
            #region

            lastScreenWidth = Screen.width;
            transform.SetAsLastSibling();
            Screen.autorotateToPortrait = true;

            #endregion
        }

        private void Update()
        {
            #region

            // Any width change counts as a rotation and flips isPortrait, on the assumption that
            // the view started in landscape. For example, 1920 to 1080 switches to the portrait
            // margin, and 1080 back to 1920 switches back.
            if (Screen.width != lastScreenWidth)
            {
                isPortrait = !isPortrait;
                UpdateViewPosition();
                lastScreenWidth = Screen.width;
            }

            #endregion
        }

        private void UpdateViewPosition()
        {
            #region

            // Portrait adds GlobeValue.NotchHeight to its scaled margin. Landscape uses its scaled
            // margin alone.
            if (!isPortrait)
                m_webView.SetMargins(0, DefaultTopMarginLandscape, 0, 0);
            else
                m_webView.SetMargins(0, DefaultTopMarginPortrait + COMMON.GlobeValue.NotchHeight, 0, 0);

            #endregion
        }

        #endregion


        #region

        private const string LogTAG = "ViewWebPage";

        private BRIRERELWebViewObject m_webView;
        private string URL;
        private Transform networkErrorTran;

        private Camera mMainCamera;

        /// <summary>
        /// Top margins in screen pixels, computed once in Awake and not recalculated on resize.
        /// </summary>
        private int DefaultTopMarginPortrait;
        private int DefaultTopMarginLandscape;

        private ScreenOrientation OldOrientation;

        private Vector2 ScreenSizeDelta;

        /// <summary>
        /// Starts false (landscape) and changes only through the width check in Update.
        /// </summary>
        private bool isPortrait;

        private int lastScreenWidth;

        #endregion
    }
}
