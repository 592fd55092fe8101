/*
 * Button widget of the LAB custom UI. Create sets the widget type to Button before the base setup
 * runs, and HandleAttribute hands every attribute to the shared common-function handler.
 * BindListener hooks the Button's clicks, so each click sends a function event of type 0 with no
 * parameters.
 */
using BRIREREL;
using UnityEngine.UI;

namespace Module.LAB
{
    /// <summary>
    /// Button widget: a click is reported to the robot as function event 0 without parameters.
    /// </summary>
    public class BRIRERELWidgetButton : BRIRERELWidgetBase
    {
        private Button button;

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.Button;
            base.Create();
        }

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            HandleCommonFunction(attributeInfoParamValue);
        }

        public override void BindListener()
        {
            // WidgetGameObject must already hold a Button; each call adds another listener, so
            // binding twice sends two events per click.
            button = WidgetGameObject.GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            var eventInfoParamValue = getBRIRERELCustomUIFunctionEventInfoParamValue();
            eventInfoParamValue.eventType = 0;
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.FunctionEvent, eventInfoParamValue);
        }
    }
}
