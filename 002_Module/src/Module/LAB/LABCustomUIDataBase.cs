/*
 * Holds the runtime state shared by the widget classes: a registry of live widgets keyed by packed
 * ID, a per-type prefab cache, queues of attribute messages for widgets not yet created, and the
 * current stage. DispatchAttributeInfo is the entry point for messages from the robot. It builds a
 * widget object when a Create command arrives, replays anything queued for that ID, and otherwise
 * routes or queues each message. GenerateWidgetGameObject, called from BRIRERELWidgetBase.Create,
 * instantiates the prefab and attaches it to the registered widget, and DestroyAllWidgets resets
 * the registry and the queues.
 */
using BRIREREL;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Module.LAB
{
    public class LABCustomUIDataBase : Base.TOOL.U3DSingleton<LABCustomUIDataBase>
    {
        private BRIRERELWidgetStage CurrentStage = null;

        public void SetCurrentStage(BRIRERELWidgetStage stage)
        {
            CurrentStage = stage;
        }

        public BRIRERELWidgetStage GetCurrentStage()
        {
            return CurrentStage;
        }

        /// <summary>
        /// Starts fresh collections rather than clearing them, dropping every registration and
        /// queued message. CurrentStage itself is kept, and the game objects of other widgets are
        /// destroyed by LABCustomUIView, not here.
        /// </summary>
        public void DestroyAllWidgets()
        {
            if (CurrentStage != null)
            {
                CurrentStage.DestroyAllWidgets();
            }
            Widgets = new Dictionary<int, BRIRERELWidgetBase>();
            AttributeInfoParamCache = new Dictionary<int, Queue<BRIRERELCustomUIAttributeInfoParamValue>>();
        }

        private Dictionary<int, BRIRERELWidgetBase> Widgets = new Dictionary<int, BRIRERELWidgetBase>();

        public Dictionary<BRIRERELWidgetType, GameObject> WidgetPerfabDict = new Dictionary<BRIRERELWidgetType, GameObject>();
        public Dictionary<int, Queue<BRIRERELCustomUIAttributeInfoParamValue>> AttributeInfoParamCache = new Dictionary<int, Queue<BRIRERELCustomUIAttributeInfoParamValue>>();

        public BRIRERELWidgetBase GetWidget(BRIRERELWidgetType type, int index)
        {
            int wid = BRIRERELWidgetBase.CalcWidgetID((int)type, index);
            if (Widgets.ContainsKey(wid))
            {
                return Widgets[wid];
            }
            return null;
        }

        public BRIRERELWidgetBase GetWidget(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            int wid = BRIRERELWidgetBase.CalcWidgetID(attributeInfoParamValue);
            if (Widgets.ContainsKey(wid))
            {
                return Widgets[wid];
            }
            return null;
        }

        public bool isWidgetExist(BRIRERELWidgetBase widgetBase)
        {
            return Widgets.ContainsKey(widgetBase.GetWidgetID());
        }

        /// <summary>
        /// The first registration of an ID wins; later ones are ignored.
        /// </summary>
        public void AddWidget(BRIRERELWidgetBase widgetBase)
        {
            if (Widgets.ContainsKey(widgetBase.GetWidgetID()))
            {
                return;
            }
            Widgets[widgetBase.GetWidgetID()] = widgetBase;
        }

        /// <summary>
        /// Removes whatever entry holds this ID, even if it belongs to another instance with the
        /// same type and index.
        /// </summary>
        public void RemoveWidget(BRIRERELWidgetBase widgetBase)
        {
            if (!Widgets.ContainsKey(widgetBase.GetWidgetID()))
            {
                return;
            }
            Widgets.Remove(widgetBase.GetWidgetID());
        }

        /// <summary>
        /// Messages for widgets that are not registered are queued by ID: a SetPosition for type 1,
        /// index 3 that arrives before its Create waits under key 10003.
        /// </summary>
        public void DispatchAttributeInfo(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            if (attributeInfoParamValue == null || attributeInfoParamValue.attributeParams == null) return;
            StringBuilder attributeInfoStr = new StringBuilder();
            for (int i = 0; i < attributeInfoParamValue.attributeParams.Count; i++)
            {
                attributeInfoStr.Append(attributeInfoParamValue.attributeParams[i].value + ",");
            }
            BRIRERELWidgetBase widgetBase = this.GetWidget((BRIRERELWidgetType)(attributeInfoParamValue.widgetType), attributeInfoParamValue.widgetIndex);
            // A Create message always builds a new object, even when one is already registered for
            // the ID; since AddWidget keeps the first registration, lookups then keep returning
            // the older widget. Unsupported types make CreateWidget return null, and the message
            // is dropped.
            if (attributeInfoParamValue.invokeFunction == (int)BRIRERELWidgetCommonFunction.Create)
            {
                widgetBase = this.CreateWidget(attributeInfoParamValue);
                if (widgetBase == null)
                {
                    return;
                }

                if (AttributeInfoParamCache.ContainsKey(widgetBase.GetWidgetID()))
                {

                    // The count is read once, so exactly the messages queued so far are replayed,
                    // in arrival order. They run before the Create message itself is handled.
                    int attributeInfoParamValuesCount = AttributeInfoParamCache[widgetBase.GetWidgetID()].Count;
                    for (int i = 0; i < attributeInfoParamValuesCount; i++)
                    {
                        var attributeInfo = AttributeInfoParamCache[widgetBase.GetWidgetID()].Dequeue();
                        widgetBase.HandleAttribute(attributeInfo);
                    }
                    AttributeInfoParamCache.Remove(widgetBase.GetWidgetID());
                }

            }
            if (widgetBase != null)
            {
                widgetBase.HandleAttribute(attributeInfoParamValue);
            }
            else
            {
                int wid = BRIRERELWidgetBase.CalcWidgetID(attributeInfoParamValue);
                if (!AttributeInfoParamCache.ContainsKey(wid))
                {
                    AttributeInfoParamCache.Add(wid, new Queue<BRIRERELCustomUIAttributeInfoParamValue>());
                }
                AttributeInfoParamCache[wid].Enqueue(attributeInfoParamValue);
            }
        }

        /// <summary>
        /// Only maps the type to its widget class and copies type and index; it neither registers
        /// the widget nor builds a game object, which Create does.
        /// </summary>
        private BRIRERELWidgetBase CreateWidget(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            BRIRERELWidgetType widgetType = (BRIRERELWidgetType)attributeInfoParamValue.widgetType;

            BRIRERELWidgetBase widgetBase = null;

            switch (widgetType)
            {
                case BRIRERELWidgetType.Stage:
                    widgetBase = new BRIRERELWidgetStage();
                    break;
                case BRIRERELWidgetType.Button:
                    widgetBase = new BRIRERELWidgetButton();
                    break;
                case BRIRERELWidgetType.Toggle:
                    widgetBase = new BRIRERELWidgetToggle();
                    break;
                case BRIRERELWidgetType.Slider:
                    widgetBase = new BRIRERELWidgetSlider();
                    break;
                case BRIRERELWidgetType.DropDown:
                    widgetBase = new BRIRERELWidgetDropdown();
                    break;
                case BRIRERELWidgetType.Text:
                    widgetBase = new BRIRERELWidgetText();
                    break;
                case BRIRERELWidgetType.InputField:
                    widgetBase = new BRIRERELWidgetInputField();
                    break;
                case BRIRERELWidgetType.JoyStick:
                    break;
            }
            // A null widgetBase, which covers JoyStick and any type value outside the cases
            // above, is returned as null.
            if (widgetBase == null)
            {
                return null;
            }
            widgetBase.widgetType = (BRIRERELWidgetType)attributeInfoParamValue.widgetType;
            widgetBase.widgetIndex = attributeInfoParamValue.widgetIndex;

            return widgetBase;
        }

        public BRIRERELWidgetBase GenerateWidgetGameObject(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            return GenerateWidgetGameObject((BRIRERELWidgetType)attributeInfoParamValue.widgetType, attributeInfoParamValue.widgetIndex);
        }

        /// <summary>
        /// Prefabs load lazily from Resources under CustomUIWidget, named Widget plus the enum name
        /// (Button loads CustomUIWidget/WidgetButton), and are cached per type. The widget must
        /// already be registered, since the game object is attached to what GetWidget returns.
        /// </summary>
        public BRIRERELWidgetBase GenerateWidgetGameObject(BRIRERELWidgetType widgetType, int index)
        {
            BRIRERELWidgetBase widgetBase = null;
            if (widgetType == BRIRERELWidgetType.Stage)
            {
                if (!WidgetPerfabDict.ContainsKey(BRIRERELWidgetType.Stage))
                {
                    GameObject widgetPerfab = Resources.Load<GameObject>("CustomUIWidget/" + "WidgetStage");
                    WidgetPerfabDict.Add(BRIRERELWidgetType.Stage, widgetPerfab);
                }
                GameObject stage = GameObject.Instantiate(WidgetPerfabDict[BRIRERELWidgetType.Stage]);
                RectTransform stageRect = stage.GetComponent<RectTransform>();
                // The stage is stretched to fill its parent by anchoring it from (0,0) to (1,1),
                // and its sizeDelta is copied from the UIViewRoot object found in the scene.
                stageRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                stageRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);

                stageRect.anchorMin = Vector2.zero;
                stageRect.anchorMax = Vector2.one;
                stageRect.localScale = Vector3.one;
                stageRect.sizeDelta = GameObject.Find("UIViewRoot").GetComponent<RectTransform>().sizeDelta;

                widgetBase = GetWidget(widgetType, index);
                widgetBase.WidgetGameObject = stage;
            }
            else
            {
                if (!WidgetPerfabDict.ContainsKey(widgetType))
                {
                    GameObject widgetPerfab = Resources.Load<GameObject>("CustomUIWidget/" + "Widget" + widgetType.ToString());

                    WidgetPerfabDict.Add(widgetType, widgetPerfab);
                }

                GameObject widgetGameObject = UnityEngine.Object.Instantiate(WidgetPerfabDict[widgetType]);
                widgetBase = GetWidget(widgetType, index);
                widgetBase.WidgetGameObject = widgetGameObject;

            }
            // Listeners are bound only after WidgetGameObject has been set.
            widgetBase.BindListener();
            return widgetBase;
        }

    }
}
