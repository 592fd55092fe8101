/*
 * Manages a Media folder under the app's persistent data path, with a Thumb subfolder, and tells
 * the native side about both at construction. It also forwards record and photo commands. The
 * album list is built from the thumbnail files. Each .jpg in Thumb becomes an entity whose name
 * encodes its type and duration, and whose full file is a .jpg or .mp4 in the base folder.
 * Fetching an original photo is asynchronous: LoadOrignalFile stores a callback keyed by file name
 * and sends a request. The fetch success and fail events then look that callback up by the string
 * they return.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service.Internal;
using UnityEngine;

namespace BRIREREL.Robot.Advance
{
	public class BRIRERELLocalAlbumController : IEventHandler
	{
		/// <summary>
		/// Ends with a separator, so file names can be appended directly, e.g. persistentDataPath +
		/// "/Media/" + name + ".jpg".
		/// </summary>
		public string mBaseFile;

		public string mThumbnailFile;

		/// <summary>
		/// Keyed by file name. A later request for the same name overwrites the stored callback.
		/// Entries stay after they run, so a repeated result for the same name calls the callback
		/// again.
		/// </summary>
		private Dictionary<string, Action<bool ,string>> mFetchOriginPhotoCallbackDictionary;

		public BRIRERELLocalAlbumController ()
		{
			mBaseFile = Application.persistentDataPath + Path.DirectorySeparatorChar +"Media"+ Path.DirectorySeparatorChar;
			mFetchOriginPhotoCallbackDictionary = new Dictionary<string, Action<bool, string>> ();

			mThumbnailFile = mBaseFile + "Thumb" + Path.DirectorySeparatorChar;

			// Sends the base folder, then the thumbnail folder, reusing one event object and
			// resetting its subtype between the two sends. The handler is registered only after
			// both sends.
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.LocalAblum, (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumInit);
			BRIRERELUnityBridge.Instance().SendEvent(e, mBaseFile, 0);

			e.ResetSubType ((uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumInitThumbnail);
			BRIRERELUnityBridge.Instance().SendEvent(e, mThumbnailFile, 0);

			BRIRERELUnityBridge.Instance().RegisterEventHandler(this, BRIRERELUnityEventType.LocalAblum);
		}

		public void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, int length, ulong tag)
		{
			if (e.Type == BRIRERELUnityEventType.LocalAblum)
			{
				// The completed photo's file name is only logged here.
				if (e.SubType == (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumTakePhotoComplete)
				{
					var newFileName = "";
					if (ptr != System.IntPtr.Zero)
					{
						newFileName = BRIRERELTextCoding.StringFromPtr(ptr);
						Debuger.Log("log_ver1.0","download call back fileName: " + newFileName);
					}
				}
				else if (e.SubType == (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumRecordeTime)
				{
					if (ptr != System.IntPtr.Zero)
					{
						// The payload is read as a 64-bit value, converted to unsigned, and only
						// logged.
						var duration = Convert.ToUInt64(Marshal.ReadInt64(ptr));
						Debuger.Log("log_ver1.0","BRIRERELLocalAblumKeys.RecordTime:" + duration);
					}
				}
				else if (e.SubType == (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumFetchThumbnailSuceed)
				{
					Debuger.Log("log_ver1.0","FetchThumbnailSuceed: true");
				}
				else if (e.SubType == (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumFetchOriginSuceed)
				{
					var origin_File = "";
					if (ptr != System.IntPtr.Zero)
					{
						origin_File = BRIRERELTextCoding.StringFromPtr(ptr);
						// Notification happens only for a non-null pointer. A null result reaches
						// no callback, so the caller is never told.
						InvokeFetchOriginNotificationWithResult(true, origin_File);
					}
				}
				else if (e.SubType == (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumFetchOriginFail)
				{
					var error_origin_file = "";
					if (ptr != System.IntPtr.Zero)
					{
						error_origin_file = BRIRERELTextCoding.StringFromPtr(ptr);
						InvokeFetchOriginNotificationWithResult(false,error_origin_file);
					}
				}
			}
		}


		private void InvokeFetchOriginNotificationWithResult(bool result, string key) {

			Debuger.Log("log_ver1.0","FetchOriginPhoto result: " + result.ToString());
			// The returned string must equal the key used in LoadOrignalFile, which is
			// entity.fileName, or no callback runs.
			if (mFetchOriginPhotoCallbackDictionary.ContainsKey(key)) {
				var callback = mFetchOriginPhotoCallbackDictionary [key];
				if (callback != null) {
					callback (result , key);
				}
			}

		}

		public void StartRecording()
		{
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.LocalAblum, (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumStartRecording);
			BRIRERELUnityBridge.Instance().SendEvent(e);
		}

		public void StopRecording()
		{
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.LocalAblum, (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumStopRecording);
			BRIRERELUnityBridge.Instance().SendEvent(e);
		}

		public void StartTakePhoto()
		{
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.LocalAblum, (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumTakePhoto);
			BRIRERELUnityBridge.Instance().SendEvent(e);
		}

		/// <summary>
		/// For each entity, deletes both the original and the thumbnail, skipping empty paths and
		/// files that are not present. A null list does nothing.
		/// </summary>
		public void DeleteFiles(List<AlbumFileEntity> entiies)
		{
			if (entiies != null) {
				for (int i = 0; i < entiies.Count; i++) {
					var entity = entiies [i];
					if (!string.IsNullOrEmpty (entity.filePath) && File.Exists (entity.filePath)) {
						File.Delete (entity.filePath);
					}
					if (!string.IsNullOrEmpty (entity.thumbnailPath) && File.Exists (entity.thumbnailPath)) {
						File.Delete (entity.thumbnailPath);
					}
				}
			}
		}

		public void LoadOrignalFile(AlbumFileEntity entiy, Action<bool, string> callback)
		{
			
			// Requests the file only when the name is non-empty and the original is not already on
			// disk. If the file exists, the callback is never invoked.
			if (!string.IsNullOrEmpty(entiy.fileName) && !File.Exists(entiy.filePath)) {
				BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.LocalAblum, (uint)BRIRERELLocalAlbumsubType.BRIRERELLocalAblumLoadSinglePhoto);
				BRIRERELUnityBridge.Instance().SendEvent(e,entiy.fileName,0);
				if (callback != null) {
					mFetchOriginPhotoCallbackDictionary [entiy.fileName] = callback;
				}
			}
		}

		public List<AlbumFileEntity> LoadAlbumFiles()
		{
			// Lists the thumbnail folder, so the Thumb directory must exist when this is called.
			var thumbFiles = Directory.GetFiles(mThumbnailFile);
			var retList = new List<AlbumFileEntity>();
			foreach (var file in thumbFiles) {
				// Only thumbnails ending in lowercase ".jpg" are considered, since EndsWith here
				// is case-sensitive.
				if (File.Exists (file) && file.EndsWith (".jpg")) {
					var splits = file.Split (Path.DirectorySeparatorChar);
					// Takes the last path segment up to its first dot, e.g.
					// ".../Thumb/p_3_2048_1_0.jpg" gives "p_3_2048_1_0".
					var name = splits [splits.Length-1].Split ("." [0]) [0];
					var localEntity = new BRIRERELLocalAlbumFile (name);
					var entity = new AlbumFileEntity ();
					// Only Type 1 counts as a picture. Any other value, including the default 0
					// for a name that does not parse, is treated as video.
					entity.isPicture = localEntity.Type == 1;
					entity.videoLength = localEntity.Duration;
					entity.fileName = name;
					entity.thumbnailPath = file;
					// Pictures are listed even before their original .jpg is on disk. Videos are
					// listed only when their .mp4 exists.
					if (entity.isPicture) {
						entity.filePath = mBaseFile + name + ".jpg";
						retList.Add (entity);
					} else {
						entity.filePath = mBaseFile + name + ".mp4";
						if (File.Exists (entity.filePath)) {
							// A video whose name encodes a duration of 0 or less has both its .mp4
							// and its thumbnail deleted during listing.
							if (entity.videoLength <= 0) {
								File.Delete (entity.filePath);
								File.Delete (entity.thumbnailPath);
							} else {
								retList.Add (entity);
							}
						} 
					}
				}

			}

			return retList;

		}
	}
}
