/*
 * Drives a toggle widget in both directions. HandleAttribute turns incoming numbered commands into
 * changes to the label, background, checkmark and on/off state. A listener on the Toggle sends
 * each value change back out as a function event. Numbers below 128 go to the base class's common
 * handler. The label and image setters find named children on every call and need only
 * WidgetGameObject. SetIsOn uses the Toggle cached by BindListener, so it has no effect until
 * BindListener has run.
 */
using BRIREREL;
using UnityEngine;
using UnityEngine.UI;

namespace Module.LAB
{
    public class BRIRERELWidgetToggle : BRIRERELWidgetBase
    {
        /// <summary>
        /// Set by BindListener and null before then; SetIsOn checks only this field.
        /// </summary>
        private Toggle toggle;

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.Toggle;
            base.Create();
        }

        #region widget function

        /// <summary>
        /// Text commands target the child named Label, not a child named Text as in the text
        /// widget.
        /// </summary>
        private void SetText(string text)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Label").GetComponent<Text>().text = text;
            }
        }

        private void SetTextColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Label").GetComponent<Text>().color = color;
            }
        }

        private void SetTextAlign(TextAnchor textAnchor)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Label").GetComponent<Text>().alignment = textAnchor;
            }
        }

        private void SetTextSize(int size)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Label").GetComponent<Text>().fontSize = size;
            }
        }

        /// <summary>
        /// Colors the Image on the Background child. The checkmark below is nested inside that same
        /// child.
        /// </summary>
        private void SetBackgroundColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Background").GetComponent<Image>().color = color;
            }
        }

        /// <summary>
        /// The checkmark is found by the path Background/Checkmark, so it must stay nested under
        /// the Background child.
        /// </summary>
        private void SetCheckmarkColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Background/Checkmark").GetComponent<Image>().color = color;
            }
        }

        /// <summary>
        /// Assigning isOn on a Unity Toggle fires onValueChanged when the value actually changes. A
        /// SetIsOn command therefore also reaches OnValueChanged and sends a function event.
        /// Setting the same value again sends none.
        /// </summary>
        private void SetIsOn(bool ison)
        {
            if (toggle != null)
            {
                toggle.isOn = ison;
            }
        }

        #endregion

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            // Commands numbered below 128 are shared with other widgets and handled by the base
            // class.
            if (attributeInfoParamValue.invokeFunction < 128)
            {
                HandleCommonFunction(attributeInfoParamValue);
                return;
            }
            switch ((BRIRERELWidgetToggleFunction)attributeInfoParamValue.invokeFunction)
            {
                case BRIRERELWidgetToggleFunction.SetText:
                    // Each case requires an exact parameter count: one for strings, ints and
                    // bools, and four for colors. Any other count skips the command silently.
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var text = ParseWidgetParamTypeString(attributeInfoParamValue.attributeParams[0]);
                        SetText(text);
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetTextColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        // Each channel is divided by 255; for example, 0, 0, 255, 128 becomes (0,
                        // 0, 1, about 0.502).
                        SetTextColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetTextAlign:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var v = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        // The int is cast straight to TextAnchor; for example, 8 gives LowerRight.
                        SetTextAlign((TextAnchor)v);
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetTextSize:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var v = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        SetTextSize(v);
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetBackgroundColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        SetBackgroundColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetCheckmarkColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        SetCheckmarkColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetToggleFunction.SetIsOn:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var ison = ParseWidgetParamTypeBool(attributeInfoParamValue.attributeParams[0]);
                        SetIsOn(ison);
                    }
                    break;
            }
        }

        /// <summary>
        /// This must run before SetIsOn can take effect. It throws if the root has no Toggle. Each
        /// call adds one more listener, so calling it twice would send every change twice.
        /// </summary>
        public override void BindListener()
        {
            toggle = WidgetGameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        /// <summary>
        /// Reports the new value as a function event built on the base class's event info, with
        /// event type 0.
        /// </summary>
        void OnValueChanged(bool value)
        {
            var eventInfoParamValue = getBRIRERELCustomUIFunctionEventInfoParamValue();
            eventInfoParamValue.eventType = 0;
            var paramStruct = new BRIRERELCustomUIParamStruct();
            paramStruct.type = 0;
            // A single parameter of type 0 carries the state as the string "1" for on or "0" for
            // off.
            paramStruct.value = value ? "1" : "0";
            eventInfoParamValue.attributeParams.Add(paramStruct);
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.FunctionEvent, eventInfoParamValue);
        }
    }
}
