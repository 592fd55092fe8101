using System;
using COMMON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a Text in the current language: it shows Languages.GetTextByKey(Key), or, once a change
/// callback is set, lets the callback write the text; either is renewed when the language
/// changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextLanguages : MonoBehaviour
{
    [SerializeField]
    private string mKey;

    private Action mChangeCallback;

    /// <summary>
    /// Setting a key drops the change callback.
    /// </summary>
    public string Key
    {
        get { return mKey; }
        set
        {
            mKey = value;
            mChangeCallback = null;
            Refresh();
        }
    }

    /// <summary>
    /// The callback runs now and after each language change.
    /// </summary>
    public void SetChangeCallback(Action callback)
    {
        mChangeCallback = callback;
        Refresh();
    }

    private void Awake()
    {
        Languages.mListener += Refresh;
        if (mChangeCallback == null)
        {
            Refresh();
        }
    }

    private void OnDestroy()
    {
        Languages.mListener -= Refresh;
    }

    private void Refresh()
    {
        if (mChangeCallback != null)
        {
            mChangeCallback();
        }
        else if (!string.IsNullOrEmpty(mKey))
        {
            GetComponent<Text>().text = Languages.GetTextByKey(mKey);
        }
    }
}
