/*
 * Slider widget of the LAB custom UI. Create sets the Slider type before the base setup runs, and
 * HandleAttribute handles only the common functions. BindListener subscribes to onValueChanged, so
 * every value change, including each step of a drag, sends a type 0 function event with one float
 * parameter.
 */
using BRIREREL;
using UnityEngine.UI;

namespace Module.LAB
{
    /// <summary>
    /// Slider widget: a new value is reported to the robot as function event 0 with one float
    /// parameter (type 2).
    /// </summary>
    public class BRIRERELWidgetSlider : BRIRERELWidgetBase
    {
        private Slider slider;

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.Slider;
            base.Create();
        }

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            HandleCommonFunction(attributeInfoParamValue);
        }

        public override void BindListener()
        {
            slider = WidgetGameObject.GetComponent<Slider>();
            slider.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(float value)
        {
            var eventInfoParamValue = getBRIRERELCustomUIFunctionEventInfoParamValue();
            eventInfoParamValue.eventType = 0;
            var paramStruct = new BRIRERELCustomUIParamStruct();
            // Parameter type 2 holds the float as text.
            paramStruct.type = 2;
            // float.ToString formats with the current culture, so 0.5 becomes "0.5" or "0,5"
            // depending on the locale.
            paramStruct.value = value.ToString();
            eventInfoParamValue.attributeParams.Add(paramStruct);
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.FunctionEvent, eventInfoParamValue);
        }
    }
}
