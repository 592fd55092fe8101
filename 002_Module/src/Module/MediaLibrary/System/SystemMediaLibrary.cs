/*
 * On start the album is read into MediaDataBase, the two media events get their handlers, and only
 * then is the view opened; stop closes the view, drops the handlers and releases the data. The
 * view asks for work through events: Event_LoadMedia carries one entity and a callback for
 * fetching its original, and Event_DeleteMedia carries a list whose files are deleted before the
 * same list goes back out as Event_DeleteMediaUI. Days are built from the sorted list, so
 * MediaDayLists follows the newest-first order of MediaEntities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using LOGIC;

namespace Module.MediaLibrary.System
{
    /// <summary>
    /// The media library module: reads the local album into MediaDataBase, newest first and grouped
    /// by day, opens its view, fetches originals from the robot and deletes media.
    /// </summary>
    public class SystemMediaLibrary : ISystem
    {
        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_MediaLibrary);
            // ViewMediaLibrary.Awake sizes its list from MediaDayLists.Count, so the album is read
            // before the open event is sent.
            LoadMedia();
            EventMachine.Register(MediaLibraryEvent.Event_LoadMedia, OnLoadMedia);
            EventMachine.Register(MediaLibraryEvent.Event_DeleteMedia, OnDeleteMedia);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_MediaLibrary);
        }

        public void update()
        {
        }

        public void stop()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_MediaLibrary);
            EventMachine.Unregister(MediaLibraryEvent.Event_LoadMedia, OnLoadMedia);
            EventMachine.Unregister(MediaLibraryEvent.Event_DeleteMedia, OnDeleteMedia);
            Singleton<MediaDataBase>.Instance.Release();
        }

        /// <summary>
        /// A media's time is when its thumbnail was written.
        /// </summary>
        private void LoadMedia()
        {
            BRIRERELLocalAlbumController album = BRIRERELControllerManager.Instance().GetLocalAlbumController();
            // The folder is there only once the robot has stored media.
            Directory.CreateDirectory(album.mThumbnailFile);
            MediaDataBase data = Singleton<MediaDataBase>.Instance;
            data.Release();
            foreach (AlbumFileEntity file in album.LoadAlbumFiles())
            {
                MediaEntity entity = new MediaEntity();
                entity.isPic = file.isPicture;
                entity.filePathAndName = file.filePath;
                entity.thumbnailPathAndName = file.thumbnailPath;
                entity.fileName = file.fileName;
                entity.fileCreateTime = File.GetLastWriteTime(file.thumbnailPath);
                entity.videoLength = file.videoLength;
                data.MediaEntities.Add(entity);
            }
            // Comparing b to a sorts newest first: times 18:00 and 09:00 on one day come out as
            // 18:00, then 09:00.
            data.MediaEntities.Sort((a, b) => b.fileCreateTime.CompareTo(a.fileCreateTime));
            foreach (MediaEntity entity in data.MediaEntities)
            {
                // Sorting keeps each date's media together, so a new day starts only when the date
                // differs from the last day's: 18:00 and 09:00 of one day and 20:00 of the day
                // before give two days, holding two media and one.
                if (data.MediaDayLists.Count == 0 || data.MediaDayLists[data.MediaDayLists.Count - 1].dayTime != entity.fileCreateTime.Date)
                {
                    MediaDayList day = new MediaDayList();
                    day.dayTime = entity.fileCreateTime.Date;
                    data.MediaDayLists.Add(day);
                }
                data.MediaDayLists[data.MediaDayLists.Count - 1].mediaList.Add(entity);
            }
        }

        private void OnLoadMedia(params object[] args)
        {
            // args[0] must be the MediaEntity and args[1] an Action<bool, string>; either cast
            // throws on anything else.
            MediaEntity entity = (MediaEntity)args[0];
            AlbumFileEntity file = new AlbumFileEntity();
            file.fileName = entity.fileName;
            file.filePath = entity.filePathAndName;
            BRIRERELControllerManager.Instance().GetLocalAlbumController().LoadOrignalFile(file, (Action<bool, string>)args[1]);
        }

        private void OnDeleteMedia(params object[] args)
        {
            List<MediaEntity> entities = (List<MediaEntity>)args[0];
            List<AlbumFileEntity> files = new List<AlbumFileEntity>();
            foreach (MediaEntity entity in entities)
            {
                // Each entry carries both the original's path and the thumbnail's path, the two
                // files a media has here.
                AlbumFileEntity file = new AlbumFileEntity();
                file.filePath = entity.filePathAndName;
                file.thumbnailPath = entity.thumbnailPathAndName;
                files.Add(file);
            }
            BRIRERELControllerManager.Instance().GetLocalAlbumController().DeleteFiles(files);
            // The same list goes to the UI after DeleteFiles returns, so the UI gets exactly the
            // media handed to DeleteFiles.
            EventMachine.SendEvent(MediaLibraryEvent.Event_DeleteMediaUI, entities);
        }
    }
}
