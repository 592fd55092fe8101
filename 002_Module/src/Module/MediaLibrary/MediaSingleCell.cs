using System;
using System.IO;
using BRIREREL.Foundations;
using Module.MediaLibrary.View;
using UnityEngine;
using UnityEngine.UI;

namespace Module.MediaLibrary
{
    /// <summary>
    /// One thumbnail of a day cell: "Image" shows it, "VideoTag/TimeText" gives a video's length and
    /// "Selected" marks it for deleting. A tap chooses it while media are being chosen, otherwise it
    /// opens the media in the detail view.
    /// </summary>
    public class MediaSingleCell : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        /// <summary>
        /// The cell's place among its siblings is the media's place in the day: MediaColCell adds the
        /// cells in the day's order and takes a deleted media out of both.
        /// </summary>
        private MediaEntity Entity
        {
            get { return transform.parent.parent.GetComponent<MediaColCell>().SelfMediaDayList.mediaList[transform.GetSiblingIndex()]; }
        }

        public void LoadImageTexture()
        {
            MediaEntity entity = Entity;
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(entity.thumbnailPathAndName));
            transform.Find("Image").GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            transform.Find("VideoTag").gameObject.SetActive(!entity.isPic);
            // The length is in seconds, shown as minutes and seconds.
            transform.Find("VideoTag/TimeText").GetComponent<Text>().text = TimeSpan.FromSeconds(entity.videoLength).ToString(@"mm\:ss");
            UpdateSelected();
        }

        public void UpdateSelected()
        {
            transform.Find("Selected").gameObject.SetActive(Singleton<MediaDataBase>.Instance.MulDelMedias.Contains(Entity));
        }

        private void OnClick()
        {
            MediaDataBase data = Singleton<MediaDataBase>.Instance;
            MediaEntity entity = Entity;
            if (data.isMulDeling)
            {
                if (!data.MulDelMedias.Remove(entity))
                {
                    data.MulDelMedias.Add(entity);
                }
                UpdateSelected();
            }
            else
            {
                GetComponentInParent<ViewMediaLibrary>().ShowDetail(entity);
            }
        }
    }
}
