using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Module.MediaLibrary
{
    /// <summary>
    /// Detail view of a photo: "Image" shows it.
    /// </summary>
    public class PhotoDetail : MonoBehaviour
    {
        /// <summary>
        /// isThumbnail shows the thumbnail while the original is still on the robot.
        /// </summary>
        public void LoadImageTexture(MediaEntity entity, bool isThumbnail)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(isThumbnail ? entity.thumbnailPathAndName : entity.filePathAndName));
            transform.Find("Image").GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
