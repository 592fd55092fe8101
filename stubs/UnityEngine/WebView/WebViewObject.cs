// Stand-in for the unity-webview plug-in's WebViewObject (a native web view: it records the page asked for and the JavaScript run in it, which the frame loop's `tree` shows; the frame loop's `web` action plays a message from the page).
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private readonly List<string> mEvaluatedJS = new List<string>();
    private readonly Queue<string> mLoading = new Queue<string>();
    private Action<string> mOnJS;
    private Action<string> mOnLoaded;
    private bool mVisibility;
    private string mUrl;
    private int mShownCount;

    // Every script passed to EvaluateJS, oldest first.
    public IList<string> EvaluatedJS
    {
        get { return mEvaluatedJS.AsReadOnly(); }
    }

    // Pages always load here, so the error callback is never called.
    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        mOnJS = cb;
        mOnLoaded = ld;
    }

    // The page counts as loaded on the next frame; its load callback gets the URL.
    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        mUrl = url;
        mLoading.Enqueue(url);
    }

    public void EvaluateJS(string js)
    {
        mEvaluatedJS.Add(js);
    }

    public void SetVisibility(bool v)
    {
        mVisibility = v;
    }

    // The scripts passed to EvaluateJS since the last call.
    internal List<string> TakeUnshownScripts()
    {
        List<string> scripts = mEvaluatedJS.GetRange(mShownCount, mEvaluatedJS.Count - mShownCount);
        mShownCount = mEvaluatedJS.Count;
        return scripts;
    }

    public bool GetVisibility()
    {
        return mVisibility;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    // A message the page's script sends to the app.
    public void CallFromJS(string message)
    {
        if (mOnJS != null)
        {
            mOnJS(message);
        }
    }

    private void Update()
    {
        while (mLoading.Count > 0)
        {
            string url = mLoading.Dequeue();
            if (mOnLoaded != null)
            {
                mOnLoaded(url);
            }
        }
    }

    internal override string Describe()
    {
        return "WebView " + (mUrl ?? "(no page)") + (mVisibility ? string.Empty : " (hidden)");
    }
}
