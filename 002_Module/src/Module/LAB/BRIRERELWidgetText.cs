/*
 * Drives a text widget from numbered attribute commands. HandleAttribute sends function numbers
 * below 128 to the base class's common handler and decodes higher ones into calls on private
 * setters. Each setter looks up a named child of the widget object ("Text", "Border" or
 * "Background") on every call and changes its Text or Image component. A setter does nothing while
 * WidgetGameObject is null. A command whose parameter count does not match is dropped with no
 * effect and no error.
 */
using BRIREREL;
using UnityEngine;
using UnityEngine.UI;

namespace Module.LAB
{
    public class BRIRERELWidgetText : BRIRERELWidgetBase
    {

        /// <summary>
        /// Filled by BindListener from the Text component on the widget's root object. The setters
        /// below look up the child named Text instead.
        /// </summary>
        private Text text;

        /// <summary>
        /// The type is assigned before base.Create is called, so it is already set whenever the
        /// base creation code reads it.
        /// </summary>
        public override void Create()
        {
            this.widgetType = BRIRERELWidgetType.Text;
            base.Create();
        }

        #region widget function

        /// <summary>
        /// Replaces the whole string on the child named Text. If that child is missing, Find
        /// returns null and the GetComponent call throws.
        /// </summary>
        private void SetText(string text)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Text").GetComponent<Text>().text = text;
            }
        }

        private void SetTextColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Text").GetComponent<Text>().color = color;
            }
        }

        /// <summary>
        /// The anchor arrives from HandleAttribute as a raw int cast to TextAnchor; for example, 4
        /// gives MiddleCenter.
        /// </summary>
        private void SetTextAlign(TextAnchor textAnchor)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Text").GetComponent<Text>().alignment = textAnchor;
            }
        }

        /// <summary>
        /// The size is applied as given, with no range check.
        /// </summary>
        private void SetTextSize(int size)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Text").GetComponent<Text>().fontSize = size;
            }
        }

        /// <summary>
        /// The border and background setters work on the Image components of the children named
        /// Border and Background.
        /// </summary>
        private void SetBorderColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Border").GetComponent<Image>().color = color;
            }
        }

        private void SetBackgroundColor(Color color)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Background").GetComponent<Image>().color = color;
            }
        }

        /// <summary>
        /// This toggles the child object itself, so a hidden border keeps its color and shows it
        /// again when it is reactivated.
        /// </summary>
        private void SetBorderActive(bool active)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Border").gameObject.SetActive(active);
            }
        }

        private void SetBackgroundActive(bool active)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Background").gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Adds to the current text instead of replacing it, so repeated AppendText commands build
        /// up a longer string.
        /// </summary>
        private void AppendText(string text)
        {
            if (WidgetGameObject != null)
            {
                WidgetGameObject.transform.Find("Text").GetComponent<Text>().text += text;
            }
        }

        #endregion

        public override void HandleAttribute(BRIRERELCustomUIAttributeInfoParamValue attributeInfoParamValue)
        {
            // Numbers below 128 are shared commands handled by the base class. Only 128 and above
            // are cast to the text function enum.
            if (attributeInfoParamValue.invokeFunction < 128)
            {
                HandleCommonFunction(attributeInfoParamValue);
                return;
            }
            // A number at or above 128 that matches no case falls through the switch and is
            // ignored.
            switch ((BRIRERELWidgetTextFunction)attributeInfoParamValue.invokeFunction)
            {
                case BRIRERELWidgetTextFunction.SetText:
                    // Each case checks for the exact parameter count first, so a wrong count skips
                    // the command silently instead of indexing past the list.
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var text = ParseWidgetParamTypeString(attributeInfoParamValue.attributeParams[0]);
                        SetText(text);
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetTextColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        // Channels arrive as 0-255 integers and are scaled to Unity's 0-1 range.
                        // For example, 255, 128, 0, 255 becomes (1, about 0.502, 0, 1). Values
                        // outside 0-255 are passed on unclamped.
                        SetTextColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetTextAlign:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var v = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        SetTextAlign((TextAnchor)v);
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetTextSize:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var v = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        SetTextSize(v);
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetBorderColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        SetBorderColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetBackgroundColor:
                    if (attributeInfoParamValue.attributeParams.Count == 4)
                    {
                        var r = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[0]);
                        var g = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[1]);
                        var b = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[2]);
                        var a = ParseWidgetParamTypeInt(attributeInfoParamValue.attributeParams[3]);
                        SetBackgroundColor(new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f));
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetBorderActive:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        // The flag is parsed by the base class helper, and the whole Border child
                        // is activated or deactivated.
                        var active = ParseWidgetParamTypeBool(attributeInfoParamValue.attributeParams[0]);
                        SetBorderActive(active);
                    }
                    break;
                case BRIRERELWidgetTextFunction.SetBackgroundActive:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        var active = ParseWidgetParamTypeBool(attributeInfoParamValue.attributeParams[0]);
                        SetBackgroundActive(active);
                    }
                    break;
                case BRIRERELWidgetTextFunction.AppendText:
                    if (attributeInfoParamValue.attributeParams.Count == 1)
                    {
                        // AppendText takes the same single string parameter as SetText but keeps
                        // the existing content.
                        var text = ParseWidgetParamTypeString(attributeInfoParamValue.attributeParams[0]);
                        AppendText(text);
                    }
                    break;
            }
        }

        /// <summary>
        /// No listener is attached here. The method only caches the root Text component, and it
        /// throws if WidgetGameObject is null.
        /// </summary>
        public override void BindListener()
        {
            text = WidgetGameObject.GetComponent<Text>();
        }
    }
}
