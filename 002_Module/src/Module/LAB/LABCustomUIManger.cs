/*
 * Bridges the robot controller and the custom UI. It picks the real or simulated controller,
 * forwards attribute messages from the robot to LABCustomUIDataBase, and sends widget function
 * events back through the controller. It also tears the UI down when the robot disconnects or the
 * running block program goes idle, by clearing the database and raising events that
 * LABCustomUIView reacts to. Subscriptions are made in Awake and mirrored in OnDestroy.
 */
using COMMON;
using BRIREREL;
using System.Text;
using UnityEngine;
using static BRIREREL.Foundations.BaseEventMachine;

namespace Module.LAB
{
    public class LABCustomUIManger : MonoBehaviour
    {

        private Base.CONTROL.IControl mController = null;

        private BRIRERELWidgetStage Stage;

        private bool isRobotConnect = false;

        private bool isRuningBlock = false;

        void Awake()
        {
            mController = Base.CONTROL.ControllerFactory.GetControl(
                GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real
        );
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute, this.OnCustomUIAttributeInfo, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            EventMachine.Register(LABCustomUIEvent.FunctionEvent, this.OnFunctionEvent);
            EventMachine.Register(LABCustomUIEvent.BlockStopRunning, this.OnBlockStopRunning);
        }

        void OnDestroy()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute, this.OnCustomUIAttributeInfo, this);

            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);

            EventMachine.Unregister(LABCustomUIEvent.FunctionEvent, this.OnFunctionEvent);
            EventMachine.Unregister(LABCustomUIEvent.BlockStopRunning, this.OnBlockStopRunning);
        }
        void Update()
        {
        }

        /// <summary>
        /// On disconnect, the database is cleared before RobotIsConnect is raised; the view then
        /// destroys the widget game objects when it receives that event.
        /// </summary>
        private void OnRobotIsConnect(params object[] args)
        {
            var isConnect = (bool)args[0];
            if (!isConnect && LABCustomUIDataBase.Instance != null)
            {
                LABCustomUIDataBase.Instance.DestroyAllWidgets();
            }
            isRobotConnect = isConnect;
            EventMachine.SendEvent(LABCustomUIEvent.RobotIsConnect, isRobotConnect);
        }

        private void OnIsScratchRunning(params object[] args)
        {
            var scratchStatus = (BRIRERELScratchState)args[0];

            // Going idle raises BlockStopRunning, which both this class (clearing the database)
            // and the view handle; every other state counts as running.
            if (scratchStatus == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
            {
                isRuningBlock = false;
                EventMachine.SendEvent(LABCustomUIEvent.BlockStopRunning);
            }
            else
            {
                isRuningBlock = true;
            }
        }

        private void OnBlockStopRunning(params object[] args)
        {
            if (LABCustomUIDataBase.Instance != null)
            {
                LABCustomUIDataBase.Instance.DestroyAllWidgets();
            }
        }

        private void OnCustomUIAttributeInfo(params object[] args)
        {
            BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue = (BRIRERELCustomUIAttributeInfoParamValue)args[0];
            LABCustomUIDataBase.Instance.DispatchAttributeInfo(attributeInfoParamValue);
        }

        /// <summary>
        /// Function events come from widgets through EventMachine and are passed on to the robot
        /// unchanged.
        /// </summary>
        private void OnFunctionEvent(params object[] args)
        {
            BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue = (BRIRERELCustomUIFunctionEventInfoParamValue)args[0];

            SendCustomUIFunctionEventInfo(functionEventInfoParamValue);

            StringBuilder attributeInfoStr = new StringBuilder();

            for (int i = 0; i < functionEventInfoParamValue.attributeParams.Count; i++)
            {
                attributeInfoStr.Append(functionEventInfoParamValue.attributeParams[i].value + ",");
            }
        }

        private void SendCustomUIFunctionEventInfo(BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue)
        {
            mController.SendCustomUIFunctionEventInfo(functionEventInfoParamValue);
        }





    }
}
