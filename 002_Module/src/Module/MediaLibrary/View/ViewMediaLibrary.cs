using System.Collections.Generic;
using BRIREREL.Foundations;
using COMMON;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.MediaLibrary.View
{
    /// <summary>
    /// The media library (MT_MediaLibrary): "MediaList" has a day cell for each day of the album.
    /// "TopBar/SelectButton" starts or ends choosing media, "TopBar/DeleteButton" deletes the chosen
    /// ones and "TopBar/BackButton" goes back to the menu. A tapped media opens in "Detail", whose
    /// "Root" swipes between the media and whose "TopBar" (back, delete) is hidden in full screen.
    /// </summary>
    public class ViewMediaLibrary : UIView
    {
        private GameObject mDetail;
        private DragViewHandle mDragViewHandle;

        private void Awake()
        {
            MediaDataBase data = Singleton<MediaDataBase>.Instance;
            data.isMulDeling = false;
            data.MulDelMedias.Clear();

            LoopVerticalScrollRect mediaList = transform.Find("MediaList").GetComponent<LoopVerticalScrollRect>();
            // The day cells sit right under the list (MediaColCell looks two levels up for it) and
            // come from the prefab that carries MediaColCell.
            mediaList.content = (RectTransform)mediaList.transform.Find("Content");
            mediaList.prefabSource = new LoopScrollPrefabSource();
            mediaList.prefabSource.prefabName = Resources.Load<MediaColCell>("MediaColCell").name;
            mediaList.GetComponent<InitOnStart>().totalCount = data.MediaDayLists.Count;

            transform.Find("TopBar/BackButton").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
            transform.Find("TopBar/SelectButton").GetComponent<Button>().onClick.AddListener(OnSelectButtonClick);
            transform.Find("TopBar/DeleteButton").GetComponent<Button>().onClick.AddListener(OnDeleteButtonClick);
            transform.Find("TopBar/DeleteButton").gameObject.SetActive(false);

            mDetail = transform.Find("Detail").gameObject;
            mDragViewHandle = mDetail.transform.Find("Root").GetComponent<DragViewHandle>();
            mDetail.transform.Find("TopBar/BackButton").GetComponent<Button>().onClick.AddListener(CloseDetail);
            mDetail.transform.Find("TopBar/DeleteButton").GetComponent<Button>().onClick.AddListener(OnDetailDeleteButtonClick);
            mDetail.SetActive(false);
            EventMachine.Register(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }

        public void ShowDetail(MediaEntity entity)
        {
            mDetail.SetActive(true);
            mDragViewHandle.Show(entity, Singleton<MediaDataBase>.Instance.MediaEntities.IndexOf(entity));
        }

        private void CloseDetail()
        {
            mDetail.SetActive(false);
        }

        private void OnBackButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
        }

        /// <summary>
        /// Each start or end of choosing begins with nothing chosen.
        /// </summary>
        private void OnSelectButtonClick()
        {
            MediaDataBase data = Singleton<MediaDataBase>.Instance;
            data.isMulDeling = !data.isMulDeling;
            data.MulDelMedias.Clear();
            transform.Find("TopBar/DeleteButton").gameObject.SetActive(data.isMulDeling);
            foreach (MediaSingleCell cell in GetComponentsInChildren<MediaSingleCell>())
            {
                cell.UpdateSelected();
            }
        }

        private void OnDeleteButtonClick()
        {
            MediaDataBase data = Singleton<MediaDataBase>.Instance;
            if (data.MulDelMedias.Count > 0)
            {
                EventMachine.SendEvent(MediaLibraryEvent.Event_DeleteMedia, new List<MediaEntity>(data.MulDelMedias));
            }
            OnSelectButtonClick();
        }

        private void OnDetailDeleteButtonClick()
        {
            EventMachine.SendEvent(MediaLibraryEvent.Event_DeleteMedia, new List<MediaEntity> { Singleton<MediaDataBase>.Instance.currentMedia });
            CloseDetail();
        }

        private void OnDetailFullScreen(params object[] args)
        {
            mDetail.transform.Find("TopBar").gameObject.SetActive(!(bool)args[0]);
        }
    }
}
