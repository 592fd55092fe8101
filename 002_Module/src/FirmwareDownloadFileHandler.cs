using System;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// Writes a download into "savePath.temp", resuming after the bytes a previous run left there
/// (DownedLength is sent as the Range start), and renames it to savePath once the body is complete.
/// </summary>
public class FirmwareDownloadFileHandler : DownloadHandlerScript
{
    private readonly string mSavePath;
    private readonly string mTempPath;
    private FileStream mFileStream;
    private int mTotalLength;
    private int mReceivedLength;

    private event Action<float> mProgressBack;
    private event Action<int> mReceiveTotalLengthBack;
    private event Action<int> mReceiveLengthBack;
    private event Action<string> mCompleteBack;

    /// <summary>
    /// Bytes already in the temporary file when the download started.
    /// </summary>
    public int DownedLength { get; private set; }

    public FirmwareDownloadFileHandler(string savePath)
    {
        mSavePath = savePath;
        mTempPath = savePath + ".temp";
        string directory = Path.GetDirectoryName(mTempPath);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        mFileStream = new FileStream(mTempPath, FileMode.Append, FileAccess.Write);
        DownedLength = (int)mFileStream.Length;
    }

    /// <summary>
    /// Called with the progress of the whole file, 0 to 1.
    /// </summary>
    public void RegisteProgressBack(Action<float> back)
    {
        mProgressBack += back;
    }

    /// <summary>
    /// Called once with the whole file's length: the bytes already there plus those still to come.
    /// </summary>
    public void RegisteReceiveTotalLengthBack(Action<int> back)
    {
        mReceiveTotalLengthBack += back;
    }

    /// <summary>
    /// Called with the length of each received chunk.
    /// </summary>
    public void RegisteReceiveLength(Action<int> back)
    {
        mReceiveLengthBack += back;
    }

    /// <summary>
    /// Called with the save path once the file is complete.
    /// </summary>
    public void RegisteCompleteBack(Action<string> back)
    {
        mCompleteBack += back;
    }

    /// <summary>
    /// Closes the temporary file and keeps it, so a later download resumes from it.
    /// </summary>
    public void CloseFile()
    {
        if (mFileStream != null)
        {
            mFileStream.Close();
            mFileStream = null;
        }
    }

    public void OnDispose()
    {
        CloseFile();
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        mTotalLength = DownedLength + contentLength;
        if (mReceiveTotalLengthBack != null)
        {
            mReceiveTotalLengthBack(mTotalLength);
        }
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (mFileStream == null || data == null || dataLength <= 0)
        {
            return false;
        }
        mFileStream.Write(data, 0, dataLength);
        mReceivedLength += dataLength;
        if (mReceiveLengthBack != null)
        {
            mReceiveLengthBack(dataLength);
        }
        if (mProgressBack != null && mTotalLength > 0)
        {
            mProgressBack((float)(DownedLength + mReceivedLength) / mTotalLength);
        }
        return true;
    }

    protected override void CompleteContent()
    {
        if (mFileStream == null)
        {
            return;
        }
        CloseFile();
        if (File.Exists(mSavePath))
        {
            File.Delete(mSavePath);
        }
        File.Move(mTempPath, mSavePath);
        if (mCompleteBack != null)
        {
            mCompleteBack(mSavePath);
        }
    }
}
