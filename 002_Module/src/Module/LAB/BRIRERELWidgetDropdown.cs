/*
 * Drop-down widget of the LAB custom UI, set up like the button and slider widgets. Create sets
 * the DropDown type before the base setup runs, and HandleAttribute handles only the common
 * functions. BindListener subscribes to the Dropdown, so every change of selection sends a type 0
 * function event that carries the new index.
 */
using BRIREREL;
using UnityEngine.UI;

namespace Module.LAB
{
    /// <summary>
    /// Drop-down widget: the chosen option's index is reported to the robot as function event 0
    /// with one int parameter (type 1).
    /// </summary>
    public class BRIRERELWidgetDropdown : BRIRERELWidgetBase
    {
        private Dropdown dropdown;

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.DropDown;
            base.Create();
        }

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            HandleCommonFunction(attributeInfoParamValue);
        }

        public override void BindListener()
        {
            dropdown = WidgetGameObject.GetComponent<Dropdown>();
            // Each call adds one more listener, so binding twice would send every change twice.
            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(int index)
        {
            var eventInfoParamValue = getBRIRERELCustomUIFunctionEventInfoParamValue();
            eventInfoParamValue.eventType = 0;
            var paramStruct = new BRIRERELCustomUIParamStruct();
            // Parameter type 1 carries the index as decimal text; choosing the third option sends
            // "2".
            paramStruct.type = 1;
            paramStruct.value = index.ToString();
            eventInfoParamValue.attributeParams.Add(paramStruct);
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.FunctionEvent, eventInfoParamValue);
        }
    }
}
