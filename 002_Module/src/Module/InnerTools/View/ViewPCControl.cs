/*
 * Shows a mouse-control tool panel. On Awake it looks up a switch toggle and eight Text labels:
 * the W, A, S and D keys, the left and right mouse buttons, and the mouse X and Y position. Each
 * is found at a fixed child path under the panel's Viewport/Content node. The toggle is then set
 * from a static flag, so every panel instance starts in the same switch state.
 */
using BRIREREL;
using BRIREREL.Robot.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewPCControl : UITool
    {
        private Toggle mControlSwitch;
        private Text mKeyW;
        private Text mKeyA;
        private Text mKeyS;
        private Text mKeyD;
        private Text mMouseLeft;
        private Text mMouseRight;
        private Text mMouseX;
        private Text mMouseY;
        /// <summary>
        /// Static, so the value is shared by all ViewPCControl instances and survives this panel
        /// being destroyed; initUI copies it into the toggle each time a panel is built.
        /// </summary>
        private static bool mIsOn = false;
        public override string GetName() { return "鼠标控制"; }

        void Awake()
        {
            initUI();
        }

        void OnDestroy()
        {
        }

        private void initUI()
        {
            // If a path does not match the prefab hierarchy, Find returns null and the
            // GetComponent call throws during Awake, so these strings must follow any rename of
            // the child nodes.
            mControlSwitch = transform.Find("Viewport/Content/PCControlEnableNode/Toggle").GetComponent<Toggle>();
            mControlSwitch.isOn = mIsOn;

            mKeyW = transform.Find("Viewport/Content/KeyPadNode/TextW").GetComponent<Text>();
            mKeyA = transform.Find("Viewport/Content/KeyPadNode/TextA").GetComponent<Text>();
            mKeyS = transform.Find("Viewport/Content/KeyPadNode/TextS").GetComponent<Text>();
            mKeyD = transform.Find("Viewport/Content/KeyPadNode/TextD").GetComponent<Text>();

            mMouseLeft = transform.Find("Viewport/Content/MouseClickNode/MouseLeft").GetComponent<Text>();
            mMouseRight = transform.Find("Viewport/Content/MouseClickNode/MouseRight").GetComponent<Text>();

            mMouseX = transform.Find("Viewport/Content/MousePositionNode/MouseX").GetComponent<Text>();
            mMouseY = transform.Find("Viewport/Content/MousePositionNode/MouseY").GetComponent<Text>();
        }

        public void OnToggleValueChanged(bool isOn)
        {
        }

        public void onMessageUpdates(DJIPCControlParamValue paramValue)
        {
        }

        /// <summary>
        /// A true argument paints the label yellow and false resets it to white; only the colour is
        /// changed, never the text.
        /// </summary>
        private void SetHightlight(ref Text text, bool hightlight)
        {
            if (hightlight)
            {
                text.color = Color.yellow;
            }
            else
            {
                text.color = Color.white;
            }
        }
    }
}
