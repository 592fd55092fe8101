/*
 * Keeps a local photo and video album under the app's persistent data folder, with originals in
 * Media and thumbnails in Media/Thumb. The constructor sends both folder paths to the native
 * bridge and registers for RemoteLink events. Recording, photo and fetch commands go out as
 * RemoteLink events, and their results return through OnEventCallback. Results that reach app code
 * are dispatched to the main thread, either as EventMachine events or as callbacks that
 * LoadOrignalFile stores by file name. LoadAlbumFiles rebuilds the album list from thumbnail
 * files, and DeleteFiles removes originals and thumbnails.
 */
using BRIREREL.Robot.Service.Internal;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using BRIREREL.Foundations;
using BRIREREL.Robot.Advance;
using COMMON;
using UnityEngine;

namespace BRIREREL
{
    public class BRIRERELLocalAlbumController : BRIREREL.Robot.Service.Internal.IEventHandler
    {
        /// <summary>
        /// Maps a file name to the callback for its original-photo fetch; nothing in this class
        /// removes entries, so a repeated result for the same name calls the stored callback again.
        /// </summary>
        Dictionary<string, Action<bool, string>> mFetchOriginPhotoCallbackDictionary;

        public BRIRERELLocalAlbumController()
        {
            // Both paths end with a separator so that file names can be appended directly, as
            // LoadAlbumFiles does.
            mBaseFile = Application.persistentDataPath + Path.DirectorySeparatorChar + "Media" + Path.DirectorySeparatorChar;
            mFetchOriginPhotoCallbackDictionary = new Dictionary<string, Action<bool, string>>();
            mThumbnailFile = mBaseFile + "Thumb"+ Path.DirectorySeparatorChar;
            BRIRERELUnityEvent baseEvent = new BRIRERELUnityEvent(BRIRERELUnityEventType.RemoteLink, (uint)RemoteLink_Sub.StoragePath_Base);
            BRIRERELUnityBridge.Instance().SendEvent(baseEvent, mBaseFile);
            // The same event object is reused with its sub-type changed, so the bridge gets the
            // base path first and the thumbnail path second.
            baseEvent.ResetSubType((uint)RemoteLink_Sub.StoragePath_Thumbnail);
            BRIRERELUnityBridge.Instance().SendEvent(baseEvent, mThumbnailFile);
            BRIRERELUnityBridge.Instance().RegisterEventHandler(this, BRIRERELUnityEventType.RemoteLink);
        }

        public string mBaseFile;
        public string mThumbnailFile;

        /// <summary>
        /// Only RemoteLink events are handled, and RecordStop just reads and logs the file name. A
        /// null pointer makes RecordTime and both photo fetch results do nothing, so no fetch
        /// callback fires for them.
        /// </summary>
        public void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, Int32 length, UInt64 tag)
        {
            if (e.Type == BRIRERELUnityEventType.RemoteLink)
            {
                if (e.SubType == (uint)RemoteLink_Sub.RecordStop)
                {
                    string fileName = "";
                    if (ptr != IntPtr.Zero)
                    {
                        fileName = BRIRERELTextCoding.StringFromPtr(ptr);
                        Debuger.Log("log_ver1.0", new string[] { "download call back fileName: " + fileName });
                    }
                }
                else if (e.SubType == (uint)RemoteLink_Sub.RecordTime)
                {
                    if (ptr != IntPtr.Zero)
                    {
                        // Eight bytes at ptr are read as a signed Int64, and Convert.ToUInt64
                        // throws OverflowException if that value is negative.
                        UInt64 time = Convert.ToUInt64(Marshal.ReadInt64(ptr));
                        MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                        {
                            Debuger.Log("log_ver1.0", new[] { "BRIRERELLocalAblumKeys.RecordTime:" + time.ToString()});
                            EventMachine.SendEvent(CommonEventID.Event_RecordVideoTimeUpdate, time);
                        });
                    }
                }
                else if (e.SubType == (uint)RemoteLink_Sub.FetchThumbnailSuceed)
                {
                    MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
                    {
                        Debuger.Log("log_ver1.0", new string[] { "FetchThumbnailSuceed: true" });
                        EventMachine.SendEvent(CommonEventID.Event_FetchThumbnailSuceed);
                    });
                }
                else if (e.SubType == (uint)RemoteLink_Sub.FetchPhotoSuceed)
                {
                    string key = "";
                    if (ptr != IntPtr.Zero)
                    {
                        key = BRIRERELTextCoding.StringFromPtr(ptr);
                        InvokeFetchOriginNotificationWithResult(true, key);
                    }
                }
                else if(e.SubType == (uint)RemoteLink_Sub.FetchPhotoFailed)
                {
                    string key = "";
                    if (ptr != IntPtr.Zero)
                    {
                        key = BRIRERELTextCoding.StringFromPtr(ptr);
                        InvokeFetchOriginNotificationWithResult(false, key);
                    }
                }
            }
        }

        /// <summary>
        /// The lookup runs later on the main thread, and a key with no stored callback is ignored.
        /// </summary>
        private void InvokeFetchOriginNotificationWithResult(bool result, string key)
        {
            MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
            {
                Debuger.Log("log_ver1.0", "FetchOriginPhoto result: " + result.ToString());

                if (mFetchOriginPhotoCallbackDictionary.ContainsKey(key))
                {
                    var action = mFetchOriginPhotoCallbackDictionary[key];
                    action?.Invoke(result, key);
                }
            });  
        }

        public void StartRecording()
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.RemoteLink, (uint)RemoteLink_Sub.RecordStart);
            BRIRERELUnityBridge.Instance().SendEvent(e);
        }

        public void StopRecording()
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.RemoteLink, (uint)RemoteLink_Sub.RecordStop);
            BRIRERELUnityBridge.Instance().SendEvent(e);
        }

        public void StartTakePhoto()
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.RemoteLink, (uint)RemoteLink_Sub.TakePhoto);
            BRIRERELUnityBridge.Instance().SendEvent(e);
        }

        /// <summary>
        /// A null list does nothing. For each entity the original and the thumbnail are deleted
        /// separately, and missing or empty paths are skipped.
        /// </summary>
        public void DeleteFiles(List<AlbumFileEntity> entiies)
        {
            if (entiies != null)
            {
                for (int i = 0; i < entiies.Count; i++)
                {
                    AlbumFileEntity entity = entiies[i];
                    if (!string.IsNullOrEmpty(entity.filePath) && File.Exists(entity.filePath))
                    {
                        File.Delete(entity.filePath);
                    }
                    if (!string.IsNullOrEmpty(entity.thumbnailPath) && File.Exists(entity.thumbnailPath))
                    {
                        File.Delete(entity.thumbnailPath);
                    }
                }
            }
        }

        public void LoadOrignalFile(AlbumFileEntity entiy, Action<bool, string> callback)
        {
            // A fetch is requested only when a file name is set and the original is not already on
            // disk; otherwise the callback is neither stored nor called.
            if (!string.IsNullOrEmpty(entiy.fileName) && !File.Exists(entiy.filePath))
            {
                BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.RemoteLink, (uint)RemoteLink_Sub.FetchPhotoStart);
                BRIRERELUnityBridge.Instance().SendEvent(e, entiy.fileName);

                // A later call for the same name replaces the stored callback, while a null
                // callback leaves any earlier one in place.
                if (callback != null)
                {
                    mFetchOriginPhotoCallbackDictionary[entiy.fileName] = callback;
                }
            }
        }

        public List<AlbumFileEntity> LoadAlbumFiles()
        {
            // Directory.GetFiles throws DirectoryNotFoundException if the thumbnail folder does
            // not exist.
            string[] fileNames = Directory.GetFiles(mThumbnailFile);
            List<AlbumFileEntity> dataList = new List<AlbumFileEntity>();
            foreach (var file in fileNames)
            {
                // EndsWith here is case- and culture-sensitive, so a thumbnail ending in ".JPG" is
                // skipped.
                if (File.Exists(file) && file.EndsWith(".jpg"))
                {
                    string[] fullName = file.Split(Path.DirectorySeparatorChar);
                    // The name is the text before the first dot of the last path part, so
                    // ".../Thumb/a.b.jpg" gives "a". The type and duration come from a
                    // BRIRERELLocalAlbumFile built from that name.
                    string name = fullName[fullName.Length - 1].Split('.')[0];
                    BRIRERELLocalAlbumFile localFile = new BRIRERELLocalAlbumFile(name);
                    AlbumFileEntity entiy = new AlbumFileEntity();
                    entiy.isPicture = localFile.Type == (int)BRIRERELLocalAlbumFileType.PhotoType;
                    entiy.videoLength = localFile.Duration;
                    entiy.fileName = name;
                    entiy.thumbnailPath = file;
                    // Photos are listed even when the original jpg is not on disk yet;
                    // LoadOrignalFile can fetch it later by fileName.
                    if (entiy.isPicture)
                    {
                        entiy.filePath = mBaseFile + name + ".jpg";
                        dataList.Add(entiy);
                    }
                    else
                    {
                        entiy.filePath = mBaseFile + name + ".mp4";
                        // A video is listed only when its mp4 exists and its duration is positive.
                        // With a zero or negative duration both the mp4 and the thumbnail are
                        // deleted. With no mp4, the thumbnail is kept but not listed.
                        if (File.Exists(entiy.filePath))
                        {
                            if (entiy.videoLength <= 0)
                            {
                                File.Delete(entiy.filePath);
                                File.Delete(entiy.thumbnailPath);
                            }
                            else
                            {
                                dataList.Add(entiy);
                            }
                        }
                    }
                }
            }
            return dataList;
        }
    }

    /// <summary>
    /// One album item as LoadAlbumFiles builds it: filePath may not exist yet, and videoLength is
    /// copied from the duration parsed from the name.
    /// </summary>
    public class AlbumFileEntity
    {
        public bool isPicture;
        public string fileName;
        public string filePath;
        public string thumbnailPath;
        public int videoLength;
    }
}
