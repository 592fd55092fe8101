/*
 * Shows a multi-line string as one text object per line. Clones of a template child are reused
 * from a pool of hidden objects. mGoList tracks the lines in use and mHideGoList the pooled ones;
 * SetContext returns the lines in use to the pool before filling new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FirmwareUpgradeTipsTextStyle : MonoBehaviour
{
    private List<GameObject> mGoList = new List<GameObject>();
    private List<GameObject> mHideGoList = new List<GameObject>();
    public GameObject mChildContext;
    private string mContxtString = "";
    public void SetContext(string pcontext)
    {

        // A null or empty string leaves the current lines untouched.
        if (!string.IsNullOrEmpty(pcontext))
        {
            ResetChild();
            // For example, "a\nb" yields two children, one per line.
            string[] splictcontext = pcontext.Split('\n');
            for (int i=0;i< splictcontext.Length;i++)
            {
                // Copied per iteration so that each callback captures its own line index.
                int index = i;
                GameObject go=getClild();
                TextLanguages ps = go.GetComponent<TextLanguages>();
                if (ps != null)
                {
                    ps.SetChangeCallback(delegate {
                        Text go_text = go.GetComponent<Text>();
                        if (go_text != null)
                        {
                            go_text.text = splictcontext[index];
                            // A child joins mGoList only when its callback runs and finds a Text
                            // component; only those children are hidden by the next ResetChild.
                            if (!mGoList.Contains(go))
                                mGoList.Add(go);
                        }
                    });
                }
                
            }
        }
    }

    GameObject getClild()
    {
        GameObject go;
        // Reuses the most recently pooled object first. Otherwise it clones the template under the
        // template's own parent.
        if ((mHideGoList.Count) > 0)
        {
            mHideGoList[mHideGoList.Count - 1].SetActive(true);
            go = mHideGoList[mHideGoList.Count - 1];
            mHideGoList.RemoveAt(mHideGoList.Count - 1);
        }
        else {
            go = GameObject.Instantiate(mChildContext);
            go.transform.SetParent(mChildContext.transform.parent);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
        }
        return go;
    }

    void ResetChild()
    {
        // Walks backwards so that RemoveAt never shifts an item not yet visited.
        for (int i=mGoList.Count-1;i>=0;i--)
        {
            mGoList[i].SetActive(false);
            mHideGoList.Add(mGoList[i]);
            mGoList.RemoveAt(i);
        }
    }

    private void OnDestroy()
    {
        // Only empties the lists; the objects themselves are not destroyed here.
        mGoList.Clear();
        mHideGoList.Clear();
    }
}
