/*
 * One row of the audio list. The displayed name is the key used to play, delete or rename the
 * matching audio in the current project. Delete and rename then raise RefreshAudioList.
 */
using COMMON;
using BRIREREL.Foundations;
using Module.LAB;
using UnityEngine;
using UnityEngine.UI;

public class audioItem : MonoBehaviour
{
    public Text mFileName;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void SetName(string fileName)
    {
        mFileName.text = fileName;
    }
    /// <summary>
    ///播放
    /// </summary>
    public void Play()
    {
        Debuger.Log("log_ver1.0", "播放音频");
        // Looks up by the displayed name; the data is stored as base64. An empty result plays
        // nothing.
        string audioStr = Singleton<COMMON.BRIRERELLabManager>.Instance.CurrentEditingProject.GetAudioDataByFileName(mFileName.text);
        if (!string.IsNullOrEmpty(audioStr))
        {
           byte[] audiobytesTemp = System.Convert.FromBase64String(audioStr);

            // The payload is the format, the decoded bytes and a null third argument.
            EventMachine.SendEvent(LABEventID.PlayCustomAudio, new object[] { "opus", audiobytesTemp, null });
        }
    }
    //删除
    public void Delete()
    {
        Debuger.Log("log_ver1.0", "删除");
        Singleton<COMMON.BRIRERELLabManager>.Instance.CurrentEditingProject.DeleteAudioByFileName(mFileName.text);
        EventMachine.SendEvent(LABEventID.RefreshAudioList);
    }
    //重命名
    public void ReName()
    {
        Debuger.Log("log_ver1.0", "ReName");
        // Always renames to the fixed name "88888888".
        Singleton<COMMON.BRIRERELLabManager>.Instance.CurrentEditingProject.ChangeAudioFileName(mFileName.text, "88888888");
        EventMachine.SendEvent(LABEventID.RefreshAudioList);
    }
}
