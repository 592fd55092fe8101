/*
 * Runs HTTP POST downloads into files, keyed by save path, from one persistent GameObject.
 * StartDownload gives each request a FirmwareDownloadFileHandler as its download handler and
 * stores it in listRequest. Update polls every frame and removes finished requests; on a network
 * or HTTP error it closes the handler's file and raises the callback with the save path, and every
 * finished request is then disposed. StopDownload and OnApplicationQuit close files through
 * OnDispose and dispose requests still running.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.IO;
using COMMON;
using BRIREREL.Foundations;

/// <summary>
/// Holds one request per save path. Update reaps finished requests and reports network and HTTP errors by
/// save path.
/// </summary>
public class FirmwareDownlaodFile : MonoBehaviour
{
    private static FirmwareDownlaodFile instance;
    /// <summary>
    /// 单例：不存在时创建一个挂载该脚本的GameObject
    /// </summary>
    public static FirmwareDownlaodFile _Instance
    {
        get
        {
            // The first access creates a new GameObject carrying this component, and its Awake
            // keeps it alive across scene loads.
            if (instance == null)
            {
                instance = new GameObject("FirmwardDownloadFile").AddComponent<FirmwareDownlaodFile>();
            }
            return instance;
        }
    }
    /// <summary>
    /// A save path stays here from StartDownload until Update reaps its finished request or
    /// StopDownload removes it.
    /// </summary>
    public Dictionary<string, UnityWebRequest> listRequest = new Dictionary<string, UnityWebRequest>();

    /// <summary>
    /// Raised only from Update's error branch, with the failed request's save path.
    /// </summary>
    private event System.Action<string> _eventErrorComplete;

    /**
     * 注册回调。不必须
     */
    public void RegisteCompleteBack(System.Action<string> back)
    {
        if (back != null)
        {
            _eventErrorComplete += back;
        }
    }

    /// <summary>
    /// 销毁 回调
    /// </summary>
    /// <param name="back"></param>
    public void UnRegisteCompleteBack(System.Action<string> back)
    {
        if (back != null)
        {
            _eventErrorComplete -= back;
        }
    }

    /// <summary>
    /// 跨平台下载，任务队列
    /// </summary>
    /// <param name="url">网络资源地址</param>
    /// <param name="savePath">保存路径</param>
    /// <returns></returns>
    public FirmwareDownloadFileHandler StartDownload(string url, string savePath, Dictionary<string, string> param)
    {
        // A second download to the same save path is refused with null, so callers must check the
        // result.
        if (listRequest.ContainsKey(savePath))
        {
            Debuger.Log("log_ver1.0", "下载列表已经存在路径=>" + savePath);
            return null;
        }
        FirmwareDownloadFileHandler handler = new FirmwareDownloadFileHandler(savePath);
        //创建请求
        UnityWebRequest req = UnityWebRequest.Post(url, param);
        //请求超时设置
        req.timeout = +(int)System.TimeSpan.FromMinutes(10.0d).TotalSeconds;
        //分块传输
        req.chunkedTransfer = true;
        //回收
        req.disposeDownloadHandlerOnDispose = true;
        //设置 header 断点续传
        req.SetRequestHeader("Range", "bytes=" + handler.DownedLength + "-");

        //替换默认回调
        req.downloadHandler = handler;
        //设置证书校验
        req.certificateHandler = new BRIRERELWebRequestCertHandler();
        //开始执行
        req.Send();
        //加入队列存储
        listRequest.Add(savePath, req);
        return handler;
    }

    /// <summary>
    /// The argument is the save-path key used in StartDownload; removing it first means Update
    /// never sees this request again.
    /// </summary>
    public void StopDownload(string url)
    {
        UnityWebRequest req = null;
        if (listRequest.TryGetValue(url, out req) == false)
        {
            Debuger.Log("log_ver1.0", "不存在下载的请求=>" + url);
            return;
        }
        //从集合中移除
        listRequest.Remove(url);
        //Req下载的时候的回调
        FirmwareDownloadFileHandler handler = req.downloadHandler as FirmwareDownloadFileHandler;
        //关闭文件流
        handler.OnDispose();
        //中断下载
        req.Abort();
        req.Dispose();
    }

    void Awake()
    {
        //跨场景的时候不会被销毁
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        //缓存Key列表
        List<string> keyList = new List<string>();
        // Finished keys are gathered first because removing Dictionary entries while enumerating
        // its Keys throws.
        foreach (string key in listRequest.Keys)
        {
            UnityWebRequest request = listRequest[key];
            if (request.isDone)//下载完成
            {
                //file下载完成
                Debug.Log(request.responseCode);
                keyList.Add(key);
            }
        }
        for (int i = 0; i < keyList.Count; i++)
        {
            //从下载任务列表中移除
            if (listRequest.ContainsKey(keyList[i]))
            {
                UnityWebRequest req = listRequest[keyList[i]];
                listRequest.Remove(keyList[i]);
                // Network errors and HTTP error codes close the file and fire the callback.
                // Every finished request is then disposed.
                if (req.isNetworkError || req.isHttpError) // File error
                {
                    Debug.Log("网络错误:" + req.error);
                    //关闭文件流
                    (req.downloadHandler as FirmwareDownloadFileHandler).CloseFile();
                    if (_eventErrorComplete != null)
                    {
                        _eventErrorComplete(keyList[i]);
                    }
                }

                // With disposeDownloadHandlerOnDispose set, this also disposes the handler;
                // successful requests get here without CloseFile.
                req.Dispose();
            }
        }
        //清空
        keyList.Clear();
    }

    /// <summary>
    /// Closes and disposes every request still in flight, clearing the dictionary only after the
    /// loop.
    /// </summary>
    void OnApplicationQuit()
    {
        foreach (string key in listRequest.Keys)
        {
            (listRequest[key].downloadHandler as FirmwareDownloadFileHandler).OnDispose();
            listRequest[key].Dispose();
        }
        listRequest.Clear();
    }

}
