/*
 * Base class for UI widgets built at runtime, each identified by a type and an index packed into
 * one integer ID. Incoming attribute messages reach HandleAttribute in a subclass, and
 * HandleCommonFunction decodes the shared commands (create, destroy, activate, name, position,
 * size, rotation, pivot, order) into the virtual setters, which act on the widget's RectTransform.
 * Create must run before the other setters have any effect: it registers the widget with
 * LABCustomUIDataBase, which builds and attaches the game object, and then raises CreateWidgetUI
 * so the view can parent it. The typed parse helpers turn each string parameter into a value,
 * logging and falling back to a default on a mismatch.
 */
using COMMON;
using BRIREREL;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Module.LAB
{


    public abstract class BRIRERELWidgetBase
    {
        public BRIRERELWidgetType widgetType;
        public int widgetIndex;
        public GameObject WidgetGameObject;
        /// <summary>
        /// The flag is stored even while WidgetGameObject is null, so a state set before the object
        /// exists can be reapplied later; the view calls SetActive(IsActive) when the widget is
        /// added to a stage.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                this._isActive = value;
                if (WidgetGameObject != null)
                {
                    WidgetGameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Widgets start flagged active.
        /// </summary>
        private bool _isActive = true;

        public int GetWidgetID()
        {
            return CalcWidgetID((int)widgetType, widgetIndex);
        }

        public abstract void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue);

        public abstract void BindListener();


        public static int CalcWidgetID(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            int type = attributeInfoParamValue.widgetType;
            int index = attributeInfoParamValue.widgetIndex;
            return CalcWidgetID(type, index);
        }

        /// <summary>
        /// Packs type and index into one key: type 2 with index 5 gives 20005. Keys stay distinct
        /// only while index stays within 0 to 9999; type 1 with index 10000 gives 20000, the same
        /// key as type 2 with index 0.
        /// </summary>
        public static int CalcWidgetID(int type, int index)
        {
            return type * 10000 + index;
        }

        /// <summary>
        /// Builds an outgoing event record addressed from this widget, with an empty parameter list
        /// for the caller to fill.
        /// </summary>
        protected BRIRERELCustomUIFunctionEventInfoParamValue getBRIRERELCustomUIFunctionEventInfoParamValue()
        {

            BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue = new BRIRERELCustomUIFunctionEventInfoParamValue()
            {
                widgetType = (int)this.widgetType,
                widgetIndex = this.widgetIndex,
                attributeParams = new List<BRIRERELCustomUIParamStruct>()
            };
            return functionEventInfoParamValue;
        }

        /// <summary>
        /// Order matters. AddWidget must come first because GenerateWidgetGameObject finds the
        /// widget through the registry by type and index and assigns WidgetGameObject to what it
        /// finds. SetName comes last because it does nothing while no game object is attached. If
        /// another widget with the same ID is already registered, AddWidget keeps that one, so the
        /// new game object goes to it.
        /// </summary>
        public virtual void Create()
        {
            LABCustomUIDataBase.Instance.AddWidget(this);
            BRIRERELWidgetBase widgetBase = LABCustomUIDataBase.Instance.GenerateWidgetGameObject(this.widgetType, this.widgetIndex);
            EventMachine.SendEvent(LABCustomUIEvent.CreateWidgetUI, widgetBase);
            this.SetName(widgetType + "_" + widgetIndex);
        }

        /// <summary>
        /// Removes the registry entry for this ID, then destroys the attached game object if there
        /// is one.
        /// </summary>
        public virtual void Destory()
        {
            LABCustomUIDataBase.Instance.RemoveWidget(this);
            if (this.WidgetGameObject != null)
            {
                GameObject.Destroy(this.WidgetGameObject);
            }
        }

        public virtual void SetActive(bool active)
        {
            IsActive = active;
        }

        public virtual void SetName(string name)
        {
            if (this.WidgetGameObject != null)
            {
                this.WidgetGameObject.name = name;
            }
        }

        /// <summary>
        /// Sets anchoredPosition, the offset from the anchors; the Vector3 is narrowed to a
        /// Vector2, dropping z.
        /// </summary>
        public virtual void SetPosition(float x, float y)
        {

            if (this.WidgetGameObject != null)
            {
                this.WidgetGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(x, y);
            }
        }
        public virtual void SetSize(float w, float h)
        {
            if (this.WidgetGameObject != null)
            {

                this.WidgetGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
            }
        }

        /// <summary>
        /// Only the z Euler angle, in degrees, is replaced; the current x and y rotation are read
        /// back and kept.
        /// </summary>
        public virtual void SetRotation(float rotation)
        {
            if (this.WidgetGameObject != null)
            {
                Vector3 rotaEule = this.WidgetGameObject.GetComponent<RectTransform>().localRotation.eulerAngles;
                rotaEule.z = rotation;
                Quaternion localRotation = new Quaternion()
                {
                    eulerAngles = rotaEule
                };

                this.WidgetGameObject.GetComponent<RectTransform>().localRotation = localRotation;

            }
        }
        public virtual void SetPivot(float x, float y)
        {
            if (this.WidgetGameObject != null)
            {
                this.WidgetGameObject.GetComponent<RectTransform>().pivot = new Vector2(x, y);
            }
        }
        /// <summary>
        /// Moves the object among its siblings; in uGUI a higher sibling index is drawn later, on
        /// top of lower ones.
        /// </summary>
        public virtual void SetOrder(int order)
        {
            if (this.WidgetGameObject != null)
            {
                this.WidgetGameObject.GetComponent<Transform>().SetSiblingIndex(order);
            }
        }




        /// <summary>
        /// Values 0 to 127 of invokeFunction are read as common commands; 128 and above are left
        /// untouched here, as is any value in range that matches no case. Each command runs only
        /// with exactly the parameter count it needs, and any other count is ignored without a log.
        /// </summary>
        protected virtual void HandleCommonFunction(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            if (attributeInfoParamValue.invokeFunction < 128)
            {
                BRIRERELWidgetCommonFunction command = (BRIRERELWidgetCommonFunction)attributeInfoParamValue.invokeFunction;
                switch (command)
                {
                    case BRIRERELWidgetCommonFunction.Create:
                        Create();
                        break;
                    case BRIRERELWidgetCommonFunction.Destory:
                        Destory();
                        break;
                    case BRIRERELWidgetCommonFunction.SetActive:
                        if (attributeInfoParamValue.attributeParams.Count == 1)
                        {
                            bool active = ParseWidgetParamTypeBool(attributeInfoParamValue.attributeParams[0]);
                            SetActive(active);
                        }
                        break;
                    case BRIRERELWidgetCommonFunction.SetName:
                        if (attributeInfoParamValue.attributeParams.Count == 1)
                        {
                            string widgetName = ParseWidgetParamTypeString(attributeInfoParamValue.attributeParams[0]);
                            SetName(widgetName);
                        }
                        break;
                    case BRIRERELWidgetCommonFunction.SetPosition:
                        if (attributeInfoParamValue.attributeParams.Count == 2)
                        {
                            float x = ParseWidgetParamTypeFloat(attributeInfoParamValue.attributeParams[0]);
                            float y = ParseWidgetParamTypeFloat(attributeInfoParamValue.attributeParams[1]);
                            SetPosition(x, y);
                        }
                        break;
                    // Width and height are parsed as ints, so their params must carry the int type
                    // code 1; a float-typed size logs an error and becomes 0.
                    case BRIRERELWidgetCommonFunction.SetSize:
                        if (attributeInfoParamValue.attributeParams.Count == 2)
                        {
                            int w = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                            int h = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                            SetSize(w, h);
                        }
                        break;
                    case BRIRERELWidgetCommonFunction.SetRotation:
                        if (attributeInfoParamValue.attributeParams.Count == 1)
                        {
                            float rotation = ParseWidgetParamTypeFloat(attributeInfoParamValue.attributeParams[0]);
                            SetRotation(rotation);
                        }
                        break;
                    case BRIRERELWidgetCommonFunction.SetPivot:
                        if (attributeInfoParamValue.attributeParams.Count == 2)
                        {
                            float x = ParseWidgetParamTypeFloat(attributeInfoParamValue.attributeParams[0]);
                            float y = ParseWidgetParamTypeFloat(attributeInfoParamValue.attributeParams[1]);
                            SetPivot(x, y);
                        }
                        break;
                    case BRIRERELWidgetCommonFunction.SetOrder:
                        if (attributeInfoParamValue.attributeParams.Count == 1)
                        {
                            int order = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                            SetOrder(order);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Type codes used by these helpers are 0 bool, 1 int, 2 float and 3 string. On a wrong
        /// code or a parse failure, each helper logs an error and returns its default (false, 0, 0
        /// or an empty string), so callers always get a value.
        /// </summary>
        protected bool ParseWidgetParamTypeBool(BRIRERELCustomUIParamStruct param)
        {
            bool r = false;
            try
            {
                if (param.type == 0)
                {
                    // bool.Parse accepts only true or false, ignoring case and surrounding white
                    // space.
                    r = bool.Parse(param.value);
                }
                else
                {
                    Debug.LogError("ParseWidgetParamTypeBool: expect bool type,but receive " + param.type + " type");
                }
            }
            catch
            {
                Debug.LogError("ParseWidgetParamTypeBool: expect bool,but receive   " + param);
            }

            return r;
        }

        protected int ParseWidgetParamTypeInt(BRIRERELCustomUIParamStruct param)
        {
            int r = 0;
            try
            {
                if (param.type == 1)
                {
                    r = int.Parse(param.value);
                }
                else
                {
                    Debug.LogError("ParseWidgetParamTypeInt: expect int type,but receive " + param.type + " type");
                }
            }
            catch
            {
                Debug.LogError("ParseWidgetParamTypeInt: expect int,but receive   " + param);
            }

            return r;

        }

        protected float ParseWidgetParamTypeFloat(BRIRERELCustomUIParamStruct param)
        {
            float r = 0;
            try
            {
                if (param.type == 2)
                {
                    // The value is parsed with the invariant culture, so a decimal point is
                    // expected whatever the device culture.
                    r = float.Parse(param.value, global::System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    Debug.LogError("ParseWidgetParamTypeFloat: expect float type,but receive " + param.type + " type");
                }
            }
            catch
            {
                Debug.LogError("ParseWidgetParamTypeFloat: expect float,but receive   " + param);
            }

            return r;
        }

        protected string ParseWidgetParamTypeString(BRIRERELCustomUIParamStruct param)
        {
            string r = "";
            try
            {
                if (param.type == 3)
                {
                    r = param.value;
                }
                else
                {
                    Debug.LogError("ParseWidgetParamTypeString: expect string type,but receive " + param.type + " type");

                }
            }
            catch
            {
                Debug.LogError("ParseWidgetParamTypeString: expect string,but receive   " + param);
            }

            return r;
        }

        /// <summary>
        /// Expects four int params from 0 to 255 for red, green, blue and alpha, each divided by
        /// 255: 255, 128, 0, 255 gives (1, about 0.502, 0, 1). Values are not clamped here. Any
        /// count other than four logs an error and returns white.
        /// </summary>
        protected Color ParseWidgetParamColor(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            Color color = Color.white;
            if (attributeInfoParamValue.attributeParams.Count == 4)
            {
                int r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                int g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                int b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                int a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                color = new Color((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f, (float)a / 255.0f);

            }
            else
            {
                Debug.LogError("ParseWidgetParamColor: expect 4 params,but receive   " + attributeInfoParamValue.attributeParams.Count);
            }
            return color;
        }



    }
}
