using System.Collections.Generic;
using BRIREREL;

namespace Module.LAB
{
    /// <summary>
    /// The surface a program's widgets are shown on. Once created it becomes the current stage and
    /// is shown on the custom UI view; widgets added to it are shown on it, and are destroyed with
    /// it when the program stops.
    /// </summary>
    public class BRIRERELWidgetStage : BRIRERELWidgetBase
    {
        private List<BRIRERELWidgetBase> mWidgets = new List<BRIRERELWidgetBase>();

        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.Stage;
            base.Create();
            LABCustomUIDataBase.Instance.SetCurrentStage(this);
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.AddWidgetToStage, this, null);
        }

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            if (attributeInfoParamValue.invokeFunction < 128)
            {
                HandleCommonFunction(attributeInfoParamValue);
                return;
            }
            switch ((BRIRERELWidgetStageFunction)attributeInfoParamValue.invokeFunction)
            {
                case BRIRERELWidgetStageFunction.AddWidget:
                    if (attributeInfoParamValue.attributeParams.Count == 2)
                    {
                        int type = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        int index = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        AddWidget(LABCustomUIDataBase.Instance.GetWidget((BRIRERELWidgetType)type, index));
                    }
                    break;
            }
        }

        public override void BindListener()
        {
        }

        public void DestroyAllWidgets()
        {
            foreach (BRIRERELWidgetBase widget in mWidgets)
            {
                widget.Destory();
            }
            mWidgets.Clear();
            Destory();
        }

        /// <summary>
        /// A widget not created yet is skipped.
        /// </summary>
        private void AddWidget(BRIRERELWidgetBase widget)
        {
            if (widget == null || widget.WidgetGameObject == null)
            {
                return;
            }
            if (!mWidgets.Contains(widget))
            {
                mWidgets.Add(widget);
            }
            COMMON.EventMachine.SendEvent(LABCustomUIEvent.AddWidgetToStage, widget, this);
        }
    }
}
