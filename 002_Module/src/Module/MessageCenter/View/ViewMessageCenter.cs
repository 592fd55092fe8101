/*
 * On every enable, shows the background and foreground and slides the content panel 700 units to
 * the right over half a second with a DOTween move, then hides the foreground once the slide
 * completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Module.MessageCenter.View
{
    public class ViewMessageCenter : UI.UIView
    {

        [SerializeField]
        private GameObject BG;

        [SerializeField]
        private GameObject FG;

        [SerializeField]
        private GameObject Content;

        [SerializeField]
        private Transform cellsRoot;

        [SerializeField]
        private GameObject messageCellSample;


        void OnEnable()
        {
            // The panel is first placed at x = -700, so the 700-unit move below always ends at x =
            // 0, wherever the panel was left last time.
            Content.transform.position = new Vector3(-700f, Content.transform.position.y);

            BG.SetActive(true);
            FG.SetActive(true);

            Content.transform.DOMove(Content.transform.position + new Vector3(700f, 0f, Content.transform.position.z), 0.5f).OnComplete(
                () =>
                {
                    FG.SetActive(false);
                }
            );
        }
    }
}
