/*
 * One row of the record import list. It holds a display name and the full path of an .opus file.
 * Play reads the whole file and sends it for playback. Import adds the file to the current project
 * as base64, with a duration parsed from the name, then requests a list refresh.
 */
using BRIREREL;
using BRIREREL.Foundations;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using COMMON;
using Module.LAB;

public class recordItem : MonoBehaviour
{
    public Text mFileName;
    private string mPath = "";
    void Start()
    {
        
    }
    public void SetFileNameAndPath(string name, string path)
    {
        mFileName.text = name;
        mPath = path;
    }
    /// <summary>
    ///播放
    /// </summary>
    public void Play()
    {
        Debuger.Log("log_ver1.0", "播放音频");
        //播放
        if (!string.IsNullOrEmpty(mPath))
        {
            // FileMode.Open throws if the file was removed after the list was built.
            FileStream fs = new FileStream(mPath, FileMode.Open);
            byte[] data = new byte[fs.Length];
            // Reads the file in one call into a buffer sized to the file length cast to int.
            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            EventMachine.SendEvent(LABEventID.PlayCustomAudio, new object[] { "opus", data, null });
        }
    }
    public void Import()
    {
        BRIRERELScratchProject theProject = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
        string path = mPath;
        if (!string.IsNullOrEmpty(mPath))
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            // Arguments are the name, the "opus" format, the duration text from the name and the
            // base64 data.
            theProject.AddAudioNode(mFileName.text, "opus", GetTimeFromFileName(mFileName.text), System.Convert.ToBase64String(data));
        }
        // The refresh is sent even when no path was set.
        EventMachine.SendEvent(LABEventID.RefreshAudioList);
    }

    /// <summary>
    /// 根据编辑的音频文件名获取时长，取第一个“_”之后的部分，没有则返回1
    /// </summary>
    private string GetTimeFromFileName(string filename)
    {
        // Traced for "a/rec_12.opus": B0 is 1 and B1 is 8, so the slice is "rec_12" and the result
        // is "12". For "rec_3", both indexes are -1, so no slice is taken and the result is "3".
        string newpath = filename.Replace('\\', '/');
        int B0 = newpath.LastIndexOf('/');
        int B1 = newpath.LastIndexOf('.');
        if (B1 - B0 - 1 > 0)
        {
            newpath = newpath.Substring(B0 + 1, B1 - B0 - 1);
        }
        string time = "1";
        int index = newpath.IndexOf('_');
        // An underscore at position 0, or as the last character, leaves the default "1".
        if (index > 0 && index + 1 < newpath.Length)
        {
            time = newpath.Substring(index + 1);
        }

        return time;
    }
}
