/*
 * Wraps a Unity InputField as a robot-program widget. Create marks the type before the base
 * creation, and BindListener hooks the field's end of edit. Each finished edit is then sent out as
 * a function event.
 */
using BRIREREL;
using UnityEngine.UI;

namespace Module.LAB
{
    /// <summary>
    /// Input field widget: the text, once the user ends editing, is reported to the robot as
    /// function event 0 with one string parameter (type 3).
    /// </summary>
    public class BRIRERELWidgetInputField : BRIRERELWidgetBase
    {
        private InputField inputField;

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.InputField;
            base.Create();
        }

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            // The widget has no functions of its own, so every code, even 128 and up, goes to
            // common handling.
            HandleCommonFunction(attributeInfoParamValue);
        }

        public override void BindListener()
        {
            inputField = WidgetGameObject.GetComponent<InputField>();
            // Unity raises onEndEdit when editing ends, on submit or on losing focus.
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        void OnEndEdit(string text)
        {
            var eventInfoParamValue = getBRIRERELCustomUIFunctionEventInfoParamValue();
            eventInfoParamValue.eventType = 0;
            var paramStruct = new BRIRERELCustomUIParamStruct();
            paramStruct.type = 3;
            paramStruct.value = text;
            eventInfoParamValue.attributeParams.Add(paramStruct);
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.FunctionEvent, eventInfoParamValue);
        }
    }
}
