/*
 * Drives the single-player vision auto-follow mode. Open creates one host GameObject. Start
 * enables tracking detection, sends Event_RobotLockHP true, builds a three-state machine and
 * subscribes to tracking, human-detection and connection updates; OnDestroy reverses these and
 * turns detection off. Tracking-status updates map the reported vision status to Search, Lock or
 * Follow, and each state's Enter broadcasts that status. Every tracking or detection update merges
 * the tracked box with the detection boxes that do not largely overlap it and sends the list to be
 * drawn.
 */
using System.Collections.Generic;
using System.Linq;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using LOGIC;
using UnityEngine;

namespace Module.SinglePlayer.System
{
    public class VisionFollow : MonoBehaviour
    {
        /// <summary>
        /// These values start at 1 and key the state machine; they are not the vision status codes.
        /// </summary>
        private enum State
        {
            Search = 1,
            Lock,
            Follow
        }

        private class StateSearch : BRIREREL.Foundations.State<VisionFollow>
        {
            public override void Enter(VisionFollow root)
            {
                EventMachine.SendEvent(SPEventID.Event_RobotAutoFollowStateChange, (int) BRIRERELVisionRunningStatus.DETECT);
            }
        }

        private class StateLock : BRIREREL.Foundations.State<VisionFollow>
        {
            public override void Enter(VisionFollow root)
            {
                EventMachine.SendEvent(SPEventID.Event_RobotAutoFollowStateChange, (int) BRIRERELVisionRunningStatus.PENDING);
            }
        }

        private class StateFollow : BRIREREL.Foundations.State<VisionFollow>
        {
            public override void Enter(VisionFollow root)
            {
                EventMachine.SendEvent(SPEventID.Event_RobotAutoFollowStateChange, (int) BRIRERELVisionRunningStatus.TRACKING);
                // Entering Follow drops the stored detection boxes, so only the tracked box is
                // drawn until the next detection update.
                root.mDetectionRect.Clear();
            }
        }

        protected Base.CONTROL.IControl mController = null;

        /// <summary>
        /// Both lists are replaced by the lists the listeners receive, and SendVisionRect2UI edits
        /// them in place.
        /// </summary>
        private List<BRIRERELVisionRect> mDetectionRect = new List<BRIRERELVisionRect>();
        private List<BRIRERELVisionRect> mTrackingRect = new List<BRIRERELVisionRect>();

        /// <summary>
        /// NONE until the first update, so the first non-NONE status counts as a change.
        /// </summary>
        private BRIRERELVisionRunningStatus mCurrState = BRIRERELVisionRunningStatus.NONE;

        protected StateMachine<VisionFollow> mStateMachine = null;

        /// <summary>
        /// Output list that is reused, cleared and refilled on each send.
        /// </summary>
        private List<BRIRERELVisionRect> mVisionRects = new List<BRIRERELVisionRect>();


        private void Start()
        {
            mController = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);

            mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeTracking, null);
            EventMachine.SendEvent(CommonEventID.Event_RobotLockHP, true);
            RegisterStates();
            EventMachine.Register(CommonEventID.Event_UIView_Pointrect, OnConfirmAutoFollow);
            mController.AddListener(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, OnVisionTrackingRunningStatus, this);
            mController.AddListener(BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus, OnVisionHumanDetectionRunningStatu, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect , this);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Pointrect, OnConfirmAutoFollow);
            mController.RemoveListener(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, OnVisionTrackingRunningStatus, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus, OnVisionHumanDetectionRunningStatu, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect , this);

            // The HP unlock is sent on close only when the single-player BloodCalcEnable value is
            // 1.
            var judge = ConfigurationManager.GetValue<int>(new[] { "SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value" });
            if (judge == 1)
            {
                EventMachine.SendEvent(CommonEventID.Event_RobotLockHP, false);
            }

            mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeNone, null);
        }

        /// <summary>
        /// Does nothing if an instance exists; the GameObject constructor adds the component, whose
        /// Start runs before its first Update.
        /// </summary>
        public static void Open()
        {
            if (FindObjectOfType<VisionFollow>() != null)
            {
                return;
            }

            GameObject go = new GameObject("VisionFollowLogic", typeof(VisionFollow));
        
        }

        public static void Close()
        {

            if (FindObjectOfType<VisionFollow>() == null)
            {
                return;
            }

            // Destroys the host object of every instance, not just the component.
            var listLogicComponent = FindObjectsOfType<VisionFollow>();
            for (int i = listLogicComponent.Length - 1; i >= 0; --i)
            {
                Destroy(listLogicComponent[i].gameObject);
            }
        }

        private void OnConfirmAutoFollow(params object[] args)
        {
            // args[0] is the screen point and args[1] the action code; codes other than 1 to 3 are
            // ignored.
            switch ((int) args[1])
            {
                //即将跟踪的目标
                case 1:
                    mController.SendAutoFollowTracking((Vector2) args[0], null);
                    break;

                //确认开始跟踪
                case 2:
                    mController.SendUserConfirmAutoAim(BRIRERELDetectionType.BRIRERELDetectionTypeTracking, true, null);
                    break;

                //拒绝跟踪
                case 3:
                    mController.SendUserConfirmAutoAim(BRIRERELDetectionType.BRIRERELDetectionTypeTracking, false, null);
                    break;
            }
        }

        private void OnVisionTrackingRunningStatus(params object[] args)
        {
            // args are [0] tracked boxes, [1] running status and [2] a lost-target flag. The boxes
            // go to the UI before the unchanged-status return, so drawing refreshes on every
            // update.
            mTrackingRect = (List<BRIRERELVisionRect>) args[0];

            SendVisionRect2UI();
            if ((BRIRERELVisionRunningStatus) args[1] == mCurrState)
            {
                return;
            }

            mCurrState = (BRIRERELVisionRunningStatus) args[1];
            // A lost target enters Search first; the switch below may then move to another state
            // for the new status in the same call.
            if ((int) args[2] != 0)
            {
                //正在追踪的兵被其他遮挡，自瞄丢失目标
                EventMachine.SendEvent(SPEventID.Event_RobotPickUpTrackingTargetFaile);
                mStateMachine.ChangeState(State.Search);
            }

            switch (mCurrState)
            {
                case BRIRERELVisionRunningStatus.DETECT:
                    mStateMachine.ChangeState(State.Search);
                    break;
                case BRIRERELVisionRunningStatus.PENDING:
                    mStateMachine.ChangeState(State.Lock);
                    break;
                case BRIRERELVisionRunningStatus.TRACKING:
                    mStateMachine.ChangeState(State.Follow);
                    break;
            }
        }

        private void OnVisionHumanDetectionRunningStatu(params object[] args)
        {
            mDetectionRect = (List<BRIRERELVisionRect>) args[0];

            SendVisionRect2UI();
        }

        private void SendVisionRect2UI()
        {
            // An empty tracking list gets a default-constructed box so index 0 exists; that box is
            // then sent as the first entry.
            if (mTrackingRect.Count == 0)
            {
                mTrackingRect.Add(new BRIRERELVisionRect());
            }

            float area = mTrackingRect[0].Height * mTrackingRect[0].Width;
            // Iterates backwards so removals do not shift unvisited entries. A detection box is
            // dropped when it covers at least half of the tracked box: a tracked box of area 0.04
            // drops any box overlapping by 0.02 or more.
            for (int i = mDetectionRect.Count - 1; i >= 0; i--)
            {
                if (IntersectionRegionArea(mTrackingRect[0], mDetectionRect[i]) >= area * 0.5f)
                {
                    mDetectionRect.Remove(mDetectionRect[i]);
                }
            }

            mVisionRects.Clear();
            mVisionRects.AddRange(mTrackingRect);
            mVisionRects.AddRange(mDetectionRect);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Drawrect ,mVisionRects);
        }

        /// <summary>
        /// Boxes are centre-based, and the overlap runs from the larger left/bottom edges to the
        /// smaller right/top edges. Boxes of size 2x2 centred at (0,0) and (1,1) overlap from (0,0)
        /// to (1,1), giving area 1; disjoint boxes return zero or less.
        /// </summary>
        private float IntersectionRegionArea(BRIRERELVisionRect rectA, BRIRERELVisionRect rectB)
        {
            Vector2 box1LeftBottom;
            box1LeftBottom.x = Mathf.Max(rectA.X - rectA.Width * 0.5f, rectB.X - rectB.Width * 0.5f);
            box1LeftBottom.y = Mathf.Max(rectA.Y - rectA.Height * 0.5f, rectB.Y - rectB.Height * 0.5f);

            Vector2 box1RightTop;
            box1RightTop.x = Mathf.Min(rectA.X + rectA.Width * 0.5f, rectB.X + rectB.Width * 0.5f);
            box1RightTop.y = Mathf.Min(rectA.Y + rectA.Height * 0.5f, rectB.Y + rectB.Height * 0.5f);


            if (box1LeftBottom.x < box1RightTop.x && box1LeftBottom.y < box1RightTop.y)
                return (box1RightTop.x - box1LeftBottom.x) * (box1RightTop.y - box1LeftBottom.y);
            else
                return -Mathf.Abs((box1RightTop.x - box1LeftBottom.x) * (box1RightTop.y - box1LeftBottom.y));
        }

        /// <summary>
        /// Any connection update, whatever its value, asks for auto-follow to close.
        /// </summary>
        private void OnRobotIsConnect(params object[] args)
        {
            EventMachine.SendEvent(SPEventID.Event_CloseAutoFollow);
        }


        /// <summary>
        /// Virtual so subclasses can register other states; the machine starts in Search.
        /// </summary>
        protected virtual void RegisterStates()
        {
            mStateMachine = new StateMachine<VisionFollow>(this);
            mStateMachine.Add(State.Search, new StateSearch());
            mStateMachine.Add(State.Lock, new StateLock());
            mStateMachine.Add(State.Follow, new StateFollow());
            mStateMachine.SetCurrentState(State.Search);
        }
    }
}
