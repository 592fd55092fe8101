/*
 * Hosts the widget game objects in the scene and keeps them in step with events from the widget
 * code and the manager. The view starts hidden and non-interactive through its CanvasGroup, and it
 * is shown only while the robot is in first-person view. A new widget's object is first parked,
 * inactive, under WidgetsCreatedRoot, then moved under the stage or the view root when it is added
 * to a stage. A stopped block program or a lost connection destroys the widget objects.
 */
using UnityEngine.UI;
using Base.CONTROL;
using BRIREREL;
using UnityEngine;
using COMMON;

namespace Module.LAB
{
    public class LABCustomUIView : MonoBehaviour
    {
        private Transform widgetsCreatedRoot;

        void Awake()
        {
            widgetsCreatedRoot = transform.Find("WidgetsCreatedRoot");
            COMMON.EventMachine.Register(LABCustomUIEvent.CreateWidgetUI, this.OnCreateWidgetUI);
            COMMON.EventMachine.Register(LABCustomUIEvent.AddWidgetToStage, this.OnAddWidgetToStage);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotEnterFPV, this.OnRobotEnterFPV);

            COMMON.EventMachine.Register(LABCustomUIEvent.BlockStopRunning, this.OnBlockStopRunning);
            COMMON.EventMachine.Register(LABCustomUIEvent.RobotIsConnect, this.OnRobotIsConnect);

            // Stays hidden until OnRobotEnterFPV reports true.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        void OnDestroy()
        {
            COMMON.EventMachine.Unregister(LABCustomUIEvent.CreateWidgetUI, this.OnCreateWidgetUI);
            COMMON.EventMachine.Unregister(LABCustomUIEvent.AddWidgetToStage, this.OnAddWidgetToStage);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotEnterFPV, this.OnRobotEnterFPV);

            COMMON.EventMachine.Unregister(LABCustomUIEvent.BlockStopRunning, this.OnBlockStopRunning);
            COMMON.EventMachine.Unregister(LABCustomUIEvent.RobotIsConnect, this.OnRobotIsConnect);
        }

        private void OnRobotEnterFPV(params object[] args)
        {
            var isFPV = (bool)args[0];
            gameObject.GetComponent<CanvasGroup>().alpha = isFPV ? 1 : 0;
            gameObject.GetComponent<CanvasGroup>().interactable = isFPV;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = isFPV;
        }

        /// <summary>
        /// The GameObject is deactivated directly rather than through IsActive, so the widget's
        /// stored flag survives and is reapplied in OnAddWidgetToStage.
        /// </summary>
        private void OnCreateWidgetUI(params object[] args)
        {
            BRIRERELWidgetBase widgetBase = (BRIRERELWidgetBase)args[0];
            widgetBase.WidgetGameObject.transform.SetParent(widgetsCreatedRoot);
            widgetBase.WidgetGameObject.transform.localPosition = Vector3.zero;
            widgetBase.WidgetGameObject.transform.localScale = Vector3.one;
            widgetBase.WidgetGameObject.SetActive(false);
        }

        /// <summary>
        /// With no stage given, the widget goes directly under this view's transform.
        /// </summary>
        private void OnAddWidgetToStage(params object[] args)
        {
            BRIRERELWidgetBase widgetBase = (BRIRERELWidgetBase)args[0];
            BRIRERELWidgetBase stage = (BRIRERELWidgetBase)args[1];

            if (stage != null)
            {
                widgetBase.WidgetGameObject.transform.SetParent(stage.WidgetGameObject.transform);
            }
            else
            {
                widgetBase.WidgetGameObject.transform.SetParent(gameObject.transform);
            }

            widgetBase.SetActive(widgetBase.IsActive);
        }

        private void OnRemoveWidgetFromStage(params object[] args)
        {

            BRIRERELWidgetBase widgetBase = (BRIRERELWidgetBase)args[0];
            BRIRERELWidgetBase stage = (BRIRERELWidgetBase)args[1];

            if (stage != null)
            {
                widgetBase.WidgetGameObject.transform.SetParent(stage.WidgetGameObject.transform);
            }
            else
            {
                widgetBase.WidgetGameObject.transform.SetParent(gameObject.transform);
            }

            widgetBase.SetActive(widgetBase.IsActive);

        }

        private void OnBlockStopRunning(params object[] args)
        {
            DestroyAllWidgets();
        }

        private void OnRobotIsConnect(params object[] args)
        {
            var isConnect = (bool)args[0];
            if (isConnect == false)
            {
                DestroyAllWidgets();
            }
        }






        /// <summary>
        /// Object.Destroy is deferred to the end of the frame, so childCount does not drop during
        /// these loops and the index walk reaches every child. The loop over this view's own
        /// children starts at 1, so the first child is kept.
        /// </summary>
        private void DestroyAllWidgets()
        {
            if (widgetsCreatedRoot != null)
            {
                for (int i = 0; i < widgetsCreatedRoot.transform.childCount; i++)
                {
                    Destroy(widgetsCreatedRoot.transform.GetChild(i).gameObject);
                }
            }

            for (int i = 1; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

    }
}
