/*
 * Switches this object's sprite, text, video clip and a pair of alternative objects between an EP
 * and an S1 variant, based on the detected product type. Start subscribes to product changes and
 * applies the current type at once; OnDestroy unsubscribes. Every branch treats any product type
 * other than RoboMaster_EP as S1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UI
{
    public class ProductTypeImageAdapter : MonoBehaviour
    {
        public Sprite S1_Sprite;
        public Sprite EP_Sprite;

        public GameObject S1_Object;
        public GameObject EP_Object;

        public string S1_String;
        public string EP_String;

        public VideoClip S1_VideoClip;
        public VideoClip EP_VideoClip;

        void Start()
        {
            BRIREREL.ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductTypeChanged;
            OnProductTypeChanged(BRIREREL.ProductIdentifyManager.defaultManager().Category, BRIREREL.ProductIdentifyManager.defaultManager().ProductType);
        }

        private void OnDestroy()
        {
            BRIREREL.ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductTypeChanged;
        }
        /// <summary>
        /// Each check asks the manager for ProductType again rather than using the arguments. Every
        /// target is optional: a missing Image, Text or VideoPlayer is skipped, and a null sprite,
        /// string or clip leaves the current value in place.
        /// </summary>
        private void OnProductTypeChanged(BRIREREL.BRIRERELProductCategory category, BRIREREL.BRIRERELProductType productType)
        {
            var pImg = this.GetComponent<Image>();
            if (pImg != null)
            {
                if (BRIREREL.ProductIdentifyManager.defaultManager().ProductType == BRIREREL.BRIRERELProductType.RoboMaster_EP)
                {
                    if (EP_Sprite != null)
                    {
                        pImg.sprite = EP_Sprite;
                    }
                }
                else
                {
                    if (S1_Sprite != null)
                    {
                        pImg.sprite = S1_Sprite;
                    }
                }

            }
            // The two objects are toggled as a pair, one on and the other off; either may be left
            // unassigned.
            if (BRIREREL.ProductIdentifyManager.defaultManager().ProductType == BRIREREL.BRIRERELProductType.RoboMaster_EP)
            {
                if (EP_Object != null)
                    EP_Object.SetActive(true);

                if (S1_Object != null)
                    S1_Object.SetActive(false);
            }
            else
            {
                if (EP_Object != null)
                    EP_Object.SetActive(false);

                if (S1_Object != null)
                    S1_Object.SetActive(true);
            }

            var pText = this.GetComponent<Text>();
            if (pText != null)
            {
                if (BRIREREL.ProductIdentifyManager.defaultManager().ProductType == BRIREREL.BRIRERELProductType.RoboMaster_EP)
                {
                    if (EP_String != null)
                    {
                        pText.text = EP_String;
                    }
                }
                else
                {
                    if (S1_String != null)
                    {
                        pText.text = S1_String;
                    }
                }
                
            }

            // Assigning a clip also starts playback, so each product change restarts the video.
            var pVideoPlayer = this.GetComponent<VideoPlayer>();
            if (pVideoPlayer != null)
            {
                if (BRIREREL.ProductIdentifyManager.defaultManager().ProductType == BRIREREL.BRIRERELProductType.RoboMaster_EP)
                {
                    if (EP_VideoClip != null)
                    {
                        pVideoPlayer.clip = EP_VideoClip;
                        pVideoPlayer.Play();
                    }
                }
                else
                {
                    if (S1_VideoClip != null)
                    {
                        pVideoPlayer.clip = S1_VideoClip;
                        pVideoPlayer.Play();
                    }
                }
                
            }
        }
    }
}
