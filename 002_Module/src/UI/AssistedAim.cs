/*
 * Draws two aim aids on the UI from robot events: a target box and a laser red point. Start finds
 * both child rects and registers the two handlers, and OnDestroy unregisters them. Each handler
 * turns normalized 0..1 coordinates into pixels by multiplying by the screen size.
 */
using COMMON;
using BRIREREL.Foundations;
using UnityEngine;

namespace UI
{
    public class AssistedAim : MonoBehaviour
    {
        RectTransform mTargetRect;
        RectTransform mRedPointRect;

        void Start()
        {
            mTargetRect = transform.Find("TargetRect").GetComponent<RectTransform>();
            mRedPointRect = transform.Find("Redpoint").GetComponent<RectTransform>();

            EventMachine.Register(CommonEventID.Event_RobotTrackingRect,OnUpdateRect);
            EventMachine.Register(CommonEventID.Event_RobotLaserPosition,OnUpdateRedPoint);
        }

        void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_RobotTrackingRect,OnUpdateRect);
            EventMachine.Unregister(CommonEventID.Event_RobotLaserPosition,OnUpdateRedPoint);
        }

        private void OnUpdateRect(params object[] args)
        {
            // An event with no arguments hides the box; otherwise args[0] must be a Rect. Example:
            // x 0.25 on a 1920-wide screen gives an anchored x of 480.
            if (args.Length > 0)
            {
                Rect rect = (Rect)args[0];
                Vector2 Pos = new Vector2(rect.x * Screen.width, rect.y * Screen.height);
                Vector2 Size = new Vector2(rect.width * Screen.width, rect.height * Screen.height);
                mTargetRect.gameObject.SetActive(true);
                mTargetRect.anchoredPosition = Pos;
                mTargetRect.sizeDelta = Size;
            }
            else
            {
                mTargetRect.gameObject.SetActive(false);
            }
        }

        private void OnUpdateRedPoint(params object[] args)
        {
            Vector2 Pos = (Vector2)args[0];
            // (-1,-1) marks the point as hidden, and the position is still written. Y is flipped:
            // y 0.2 on a 1080-high screen gives (1 - 0.2) * 1080 = 864.
            mRedPointRect.gameObject.SetActive(Pos == -Vector2.one ? false : true);
            Pos.x *= Screen.width;
            Pos.y = (1 - Pos.y) * Screen.height;
            mRedPointRect.anchoredPosition = Pos;
        }
    }
}
