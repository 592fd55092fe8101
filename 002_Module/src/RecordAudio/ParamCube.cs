/*
 * Scales a UI element vertically each frame to follow one band of a shared audio level buffer. The
 * height is kept between startScale and 1, and it goes back to startScale when the element is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RecordAudio
{
    public class ParamCube : MonoBehaviour
    {
        public int band;
        public float startScale, scaleMultiplier;
        public Image mIamge;
        public Outline mOutline;

        private void Start()
        {
            mIamge = GetComponent<Image>();
            mOutline = GetComponent<Outline>();
        }
        void OnDisable()
        {
            transform.localScale = new Vector3(transform.localScale.x, startScale, transform.localScale.z);
        }

        // Update is called once per frame
        void Update()
        {
            // With a band value of 0.2, a multiplier of 2 and a startScale of 0.1, the height is
            // 0.5. The band must be a valid index into the buffer.
            float scaleY = (AudioVisualizer._audioBandBuffer[band] * scaleMultiplier) + startScale;
            scaleY = Mathf.Clamp(scaleY, startScale, 1.0f);
            transform.localScale = new Vector3(transform.localScale.x, scaleY, transform.localScale.z);
        }
    }

}
