/*
 * Awake creates the file afresh, dropping the previous run's log, then subscribes to Unity's
 * threaded log callback so messages from any thread reach OnLogMessage. One lock guards the
 * writer, because the callback can run on other threads while PauseLog or ResumeLog run on the
 * main one. A null writer means paused. ResumeLog reopens the same path for appending, so lines
 * written before a pause are kept. OnDestroy unsubscribes before it closes the file.
 */
using System;
using System.IO;
using UnityEngine;

namespace Base.TOOL
{
    /// <summary>
    /// Writes every log message of this run to a file in the persistent data folder. PauseLog
    /// closes the file so it can be read whole; messages logged while paused are not written.
    /// </summary>
    public class UnityOutLog : U3DSingleton<UnityOutLog>
    {
        private const string kFileName = "OutLog.txt";

        private readonly object mLock = new object();
        private StreamWriter mWriter;
        private string mOutPath;

        private void Awake()
        {
            mOutPath = Path.Combine(Application.persistentDataPath, kFileName);
            lock (mLock)
            {
                // FileShare.ReadWrite lets other readers open the file while it is being written,
                // and AutoFlush puts each line on disk at once.
                mWriter = new StreamWriter(new FileStream(mOutPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                mWriter.AutoFlush = true;
            }
            Application.logMessageReceivedThreaded += OnLogMessage;
        }

        private void OnDestroy()
        {
            Application.logMessageReceivedThreaded -= OnLogMessage;
            PauseLog();
        }

        public string getOutPath()
        {
            return mOutPath;
        }

        public void PauseLog()
        {
            lock (mLock)
            {
                if (mWriter != null)
                {
                    mWriter.Dispose();
                    mWriter = null;
                }
            }
        }

        public void ResumeLog()
        {
            lock (mLock)
            {
                if (mWriter == null)
                {
                    mWriter = new StreamWriter(new FileStream(mOutPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
                    mWriter.AutoFlush = true;
                }
            }
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (mLock)
            {
                if (mWriter == null)
                {
                    return;
                }
                // Each line starts with the local time to the millisecond and the log type. Only
                // errors and exceptions add their stack trace.
                mWriter.WriteLine("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "] [" + type + "] " + condition);
                if (type == LogType.Error || type == LogType.Exception)
                {
                    mWriter.WriteLine(stackTrace);
                }
            }
        }
    }
}
