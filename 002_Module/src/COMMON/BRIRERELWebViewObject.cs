using System;
using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// The app's web view: a WebViewObject on an object of the given name under the given parent,
    /// which the page's margins are set against.
    /// </summary>
    public class BRIRERELWebViewObject
    {
        private readonly GameObject mGameObject;
        private readonly WebViewObject mWebView;

        public BRIRERELWebViewObject(string name, RectTransform parent)
        {
            mGameObject = new GameObject(name, typeof(RectTransform));
            mGameObject.transform.SetParent(parent, false);
            mWebView = mGameObject.AddComponent<WebViewObject>();
        }

        /// <summary>
        /// callback gets the page's messages, error the load errors, loaded the URL of each page
        /// that finished loading.
        /// </summary>
        public void Init(Action<string> callback, bool transparent, string userAgent, Action<string> error, Action<string> loaded)
        {
            mWebView.Init(callback, transparent, userAgent, error, loaded);
        }

        public void LoadURL(string url)
        {
            mWebView.LoadURL(url);
        }

        public void EvaluateJS(string js)
        {
            mWebView.EvaluateJS(js);
        }

        public void SetVisibility(bool visibility)
        {
            mWebView.SetVisibility(visibility);
        }

        public bool GetVisibility()
        {
            return mWebView.GetVisibility();
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
            mWebView.SetMargins(left, top, right, bottom);
        }

        public void SetParent(RectTransform parent)
        {
            mGameObject.transform.SetParent(parent, false);
        }

        public void DestroyMobileWebViewObject()
        {
            UnityEngine.Object.Destroy(mGameObject);
        }
    }
}
