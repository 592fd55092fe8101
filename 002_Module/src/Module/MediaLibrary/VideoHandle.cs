using COMMON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Module.MediaLibrary
{
    /// <summary>
    /// Detail view of a video: "Video" plays the file; "ControlBar" with its "PlayButton" is hidden in
    /// full screen.
    /// </summary>
    public class VideoHandle : MonoBehaviour
    {
        private void Awake()
        {
            transform.Find("ControlBar/PlayButton").GetComponent<Button>().onClick.AddListener(OnPlayButtonClick);
            EventMachine.Register(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }

        public void LoadVideoFile(MediaEntity entity, bool isFullScreen)
        {
            transform.Find("Video").GetComponent<VideoPlayer>().url = entity.filePathAndName;
            transform.Find("ControlBar").gameObject.SetActive(!isFullScreen);
            Reset();
        }

        /// <summary>
        /// Stops the video and offers to play it again, for a video that leaves the middle.
        /// </summary>
        public void Reset()
        {
            transform.Find("Video").GetComponent<VideoPlayer>().Stop();
            transform.Find("ControlBar/PlayButton").gameObject.SetActive(true);
        }

        private void OnPlayButtonClick()
        {
            transform.Find("ControlBar/PlayButton").gameObject.SetActive(false);
            transform.Find("Video").GetComponent<VideoPlayer>().Play();
        }

        private void OnDetailFullScreen(params object[] args)
        {
            transform.Find("ControlBar").gameObject.SetActive(!(bool)args[0]);
        }
    }
}
