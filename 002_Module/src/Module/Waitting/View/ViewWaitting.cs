/*
 * Waiting overlay showing a constantly spinning image and an optional message. Whenever any UI
 * view opens, it moves itself to the end of its parent's children, which draws it above its
 * earlier siblings. Event_UIView_Watting with one string argument shows the overlay with that
 * text. With no arguments the overlay becomes transparent but stays active, and any other argument
 * count is ignored. A logic state change closes the waiting module.
 */
#region

using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using BRIREREL.Foundations;
using UI;
using UnityEngine;
using UnityEngine.UI;
using EventMachine = COMMON.EventMachine;

#endregion

namespace Module.Waitting.View
{
    public class ViewWaitting : UIView
    {
        #region

        #endregion


        #region

        private void Awake()
        {
            #region

            EventMachine.Register(CommonEventID.Event_UIView_Open, OnCreateUIView);
            EventMachine.Register(CommonEventID.Event_UIView_Watting, OnSetWaittingInfo);
            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);

            #endregion
        }

        private void OnDestroy()
        {
            #region

            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnCreateUIView);
            EventMachine.Unregister(CommonEventID.Event_UIView_Watting, OnSetWaittingInfo);
            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);

            #endregion
        }

        private void Start()
        {
            #region

            // Spins around z once per second. RotateMode.FastBeyond360 lets the tween turn a full
            // 360 degrees, and SetLoops(-1) repeats it without end.
            transform.Find("Image").DORotate(Vector3.forward * 360, 1.0f, RotateMode.FastBeyond360).SetLoops(-1);

            #endregion
        }
        #endregion

        #region Event

        private void OnCreateUIView(params object[] args)
        {
            transform.SetAsLastSibling();
        }

        private void OnSetWaittingInfo(params object[] args)
        {
            #region 如果args.length == 0  就关闭界面

            if (args.Length == 0)
            {
                // Only alpha changes, so the object and its rotation tween keep running while
                // invisible. The CanvasGroup must be on this same object.
                GetComponent<CanvasGroup>().alpha = 0; // 透明度设为0
                return;
            }
            else if (args.Length == 1)
            {
                GetComponent<CanvasGroup>().alpha = 1;
                // The message text is replaced only in the one-argument case. The zero-argument
                // case keeps the old text for the next time alpha returns to 1.
                transform.Find("Text").GetComponent<Text>().text = (string) args[0];
            }

            #endregion
        }

        private void OnLogicStateChange(params object[] args)
        {
            #region

            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Waitting);

            #endregion
        }

        #endregion
    }
}
