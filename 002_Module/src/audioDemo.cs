/*
 * Test panel for custom audio in the lab project currently being edited. It switches between an
 * audio list and a record import panel. RefreshAudioList, which the row scripts also send after
 * changes, rebuilds the audio rows from the project. OpenImportPanel lists .opus files from the
 * persistent-data RecordAudio folder as import rows.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LitJson;
using Module.LAB;

using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class audioDemo : MonoBehaviour
{
    //播放音乐通用面板
    public GameObject mAudioRoot;
    //录音导入面板
    public GameObject mRecordRoot;
    //播放音频
    public GameObject mAudioContent;
    /// <summary>
    /// Parent of the record rows; child 0 is never hidden by OpenImportPanel.
    /// </summary>
    public GameObject mRecordContent;
    public GameObject mAudioItem;
    public GameObject mRecordItem;
    void Start()
    {
        mAudioRoot.SetActive(true);
        mRecordRoot.SetActive(false);
        // The list fills only when RefreshAudioList is raised; Start itself creates no rows.
        EventMachine.Register(LABEventID.RefreshAudioList, RefreshAudioList);
    }

    private void OnDestroy()
    {
        EventMachine.Unregister(LABEventID.RefreshAudioList, RefreshAudioList);
    }

    private void Init()
    {
        if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject != null) {
            BRIRERELScratchProject theProject = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            foreach (BRIRERELScratchProject.CustomAudioAttribute tempdata in theProject.GetAudioDataList())
            {
                audioItem item = GetAudioItem();
                item.SetName(tempdata.AudioNmae);
            }
        }
    }
    /// <summary>
    /// 播放音频功能测试
    /// </summary>
    private audioItem GetAudioItem()
    {
        // Clones the template under the template's parent and activates the clone.
        GameObject go = GameObject.Instantiate(mAudioItem, mAudioItem.transform.parent);
        go.SetActive(true);
        return go.GetComponent<audioItem>();
    }
    private recordItem GetRecordItem()
    {
        GameObject go = GameObject.Instantiate(mRecordItem, mRecordItem.transform.parent);
        go.SetActive(true);
        return go.GetComponent<recordItem>();
    }
    public void RefreshAudioList(params object[] args)
    {
        // Skips child 0. Earlier rows are only hidden, not destroyed, so each refresh adds a new
        // instance per audio entry.
        for (int i = 1; i < mAudioContent.transform.childCount; i++)
        {
            mAudioContent.transform.GetChild(i).gameObject.SetActive(false);
        }
        BRIRERELScratchProject theProject = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
        if (theProject != null)
        {
            foreach (BRIRERELScratchProject.CustomAudioAttribute tempdata in theProject.GetAudioDataList())
            {
                audioItem item = GetAudioItem();
                item.SetName(tempdata.AudioNmae);
            }
        }
    }


    public void OpenImportPanel()
    {
        DirectoryInfo rootDir = new DirectoryInfo(Common.GetPersistentDataPath + "/RecordAudio/");
        for (int k = 1; k < mRecordContent.transform.childCount; k++)
        {
            mRecordContent.transform.GetChild(k).gameObject.SetActive(false);
        }
        // A missing folder yields an empty list instead of throwing.
        FileInfo[] allFile = rootDir.Exists ? rootDir.GetFiles("*.opus") : new FileInfo[0];
        foreach (FileInfo fi in allFile)
        {
            if (File.Exists(fi.FullName))
            {
                string path = fi.FullName;
                // For example, "clip.opus" is shown as "clip"; Replace removes every ".opus" in
                // the name.
                GetRecordItem().SetFileNameAndPath(fi.Name.Replace(".opus",""), fi.FullName);
            }
        }
        mAudioRoot.SetActive(false);
        mRecordRoot.SetActive(true);
        EventMachine.SendEvent(LABEventID.TestURL);
    }
    public void CloseImportPanel()
    {
        mAudioRoot.SetActive(true);
        mRecordRoot.SetActive(false);
    }
}
