/*
 * Drives an auto-follow overlay through four states (None, Search, LockTarget, FollowTarget) held
 * in a state machine. Start enters Search, announces that auto-follow is on, and subscribes to
 * robot state-change and close events. OnDestroy announces it is off, unsubscribes, then forces
 * None. Each state's Enter toggles toasts and panels and sets the joystick size, and FollowTarget
 * also forwards joystick input as a vision distance.
 */
using Element.S1;
using UnityEngine;
using UnityEngine.UI;
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;

namespace Module.SinglePlayer.View
{
    public class ViewVisionFollow : MonoBehaviour
    {
        private enum State
        {
            None,
            Search,
            LockTarget,
            FollowTarget,
        }

        /// <summary>
        /// Last state applied; it starts at the enum default None and lets repeated events with the
        /// same value be ignored.
        /// </summary>
        private State mState;
        private IStateMachine<ViewVisionFollow, State> mStateMachine;

        void Start()
        {
            mStateMachine = new IStateMachine<ViewVisionFollow, State>(this);
            // Called directly rather than through the event so the view shows Search at once; the
            // guard passes because mState is still None.
            OnAutoFollowStateChange(new object[] { State.Search });
            EventMachine.SendEvent(SPEventID.Event_UI2AutoFollow, new object[] { true });
            EventMachine.Register(SPEventID.Event_RobotAutoFollowStateChange, OnAutoFollowStateChange);
            EventMachine.Register(SPEventID.Event_CloseAutoFollow, OnCloseAutoFollow);
        }

        private void SetFPVSize(bool isFullDisplay)
        {
            // Scales the panel to 70% of the size Common.GetFPVSize returns for the chosen display
            // mode.
            transform.Find("ViewFollow/AutoFollowPanel").GetComponent<RectTransform>().sizeDelta = Common.GetFPVSize(isFullDisplay) * 0.7f;
        }

        void OnDestroy()
        {
            EventMachine.SendEvent(SPEventID.Event_UI2AutoFollow, new object[] { false });
            EventMachine.Unregister(SPEventID.Event_RobotAutoFollowStateChange, OnAutoFollowStateChange);
            EventMachine.Unregister(SPEventID.Event_CloseAutoFollow, OnCloseAutoFollow);
            // Runs last so StateNone.Enter restores the joystick size and sends the gun-lock event
            // with false; it is skipped if the state is already None.
            OnAutoFollowStateChange(new object[] { State.None });
        }

        void OnAutoFollowStateChange(params object[] args)
        {
            // args[0] must be a State value; an equal value returns early so the same state's
            // Enter and Exit are not rerun.
            if (mState == (State)args[0])
                return;
            mState = (State)args[0];
            mStateMachine.ChangeState(mState);
        }

        void OnCloseAutoFollow(params object[] args)
        {
            // Event-handler form; its arguments are ignored.
            OnCloseAutoFollow();
        }

        public void OnCloseAutoFollow()
        {
            // Destroying the object triggers OnDestroy, which performs all the event cleanup.
            Destroy(gameObject);
        }

        class StateNone : IState<ViewVisionFollow>
        {
            public override void Enter()
            {
                // Hides Root, sets the joystick size back to (1,1,1,1) and sends the gun-lock
                // event with false; Exit shows Root again and sends it with true.
                Root.gameObject.SetActive(false);
                U3DSingleton<S1_Joystick>.Instance.JoystickSize = new Vector4(1, 1, 1, 1);
                EventMachine.SendEvent(CommonEventID.Event_RobotLockGun, new object[] { false});
            }

            public override void Exit()
            {
                Root.gameObject.SetActive(true);
                EventMachine.SendEvent(CommonEventID.Event_RobotLockGun, new object[] { true });
            }
        }

        class StateSearch : IState<ViewVisionFollow>
        {
            public override void Enter()
            {
                Root.transform.Find("Toast1").gameObject.SetActive(true);
                Root.transform.Find("Toast2").gameObject.SetActive(false);
                Root.transform.Find("AutoFollowPanel").gameObject.SetActive(true);
                Root.transform.Find("ViewFollow").gameObject.SetActive(true);
                U3DSingleton<S1_Joystick>.Instance.JoystickSize = new Vector4(0.5f, 0.5f, 0.5f, 0.5f);
            }
        }

        class StateLockTarget : IState<ViewVisionFollow>
        {
            public override void Enter()
            {
                Root.transform.Find("Toast1").gameObject.SetActive(false);
                Root.transform.Find("Toast2").gameObject.SetActive(true);
                Root.transform.Find("AutoFollowPanel").gameObject.SetActive(false);
                Root.transform.Find("ViewFollow").gameObject.SetActive(false);
                U3DSingleton<S1_Joystick>.Instance.JoystickSize = new Vector4(0.5f, 0.5f, 0.5f, 0.5f);
            }
        }

        class StateFollowTarget : IState<ViewVisionFollow>
        {
            private int countdown = 0;
            public override void Enter()
            {
                Root.transform.Find("Toast1").gameObject.SetActive(false);
                Root.transform.Find("Toast2").gameObject.SetActive(false);
                Root.transform.Find("ViewFollow").gameObject.SetActive(false);
                Root.transform.Find("AutoFollowPanel").gameObject.SetActive(false);
                // Only the first component stays at 0.5; the other three become 0, unlike the
                // (0.5,0.5,0.5,0.5) used by Search and LockTarget.
                U3DSingleton<S1_Joystick>.Instance.JoystickSize = new Vector4(0.5f, 0f, 0f, 0f);

                // Paired with the Unregister in Exit so joystick events stop reaching this handler
                // once the state is left.
                EventMachine.Register(ElementEventID.Event_JoystickValue, OnJoystick);
            }
            public override void Exit()
            {
                EventMachine.Unregister(ElementEventID.Event_JoystickValue, OnJoystick);
            }

            private void OnJoystick(params object[] args)
            {
                // countdown cycles 1, 2, 0, so of three consecutive joystick events only the third
                // sends the joystick's y value.
                countdown = countdown == 2 ? 0 : countdown + 1;
                if (countdown == 0)
                    EventMachine.SendEvent(SPEventID.Event_UIVisionDistance, new object[] { U3DSingleton<S1_Joystick>.Instance.JoystickValue.y });
            }
        }
    }
}
