/*
 * Shows and hides a robotic arm control panel from an open button and picks which of three control
 * layouts it shows. Toggling the panel broadcasts Event_RoboticArmControlPanel with the new open
 * state. The button can be shifted for a screen notch and a height offset.
 */
using UnityEngine;
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine.UI;
using DG.Tweening;
using COMMON;

namespace Element.S1Edu
{
    public class RoboticArmControlPanel : MonoBehaviour
    {
        private bool isRobotArmControlPanelOpen = false;

        private void Awake()
        {
            // Alpha is forced to 1 before the panel starts hidden, so the first open shows it
            // fully opaque.
            transform.Find("ControlPanel").GetComponent<CanvasGroup>().alpha = 1;
            transform.Find("ControlPanel").gameObject.SetActive(false);

            SetPositionHeight(0);
        }

        private void Start()
        {
            
        }

        /// <summary>
        /// Moves the open button left by NotchHeight and up by pHeight, while SetPositionHeightOnly
        /// applies just the vertical part. Both add to the current position, so repeated calls
        /// accumulate.
        /// </summary>
        public void SetPositionHeight(int pHeight)
        {
            Vector2 temp = transform.Find("OpenButton").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("OpenButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x - GlobeValue.NotchHeight, temp.y + pHeight);
        }

        public void SetPositionHeightOnly(int pHeight)
        {
            Vector2 temp = transform.Find("OpenButton").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("OpenButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x, temp.y + pHeight);
        }

        /// <summary>
        /// The flag tracks the panel's active state only through this method; the event carries the
        /// state after the toggle, true when the panel has just opened.
        /// </summary>
        public void OnOpenRobotArmControlPanel()
        {
            if (isRobotArmControlPanelOpen)
            {
                transform.Find("ControlPanel").gameObject.SetActive(false);
            } 
            else
            {
                transform.Find("ControlPanel").gameObject.SetActive(true);
            }

            isRobotArmControlPanelOpen = !isRobotArmControlPanelOpen;

            EventMachine.SendEvent(CommonEventID.Event_RoboticArmControlPanel, isRobotArmControlPanelOpen);
        }

        /// <summary>
        /// All three layouts are hidden first so that exactly one is active afterwards. 0 picks the
        /// first, 1 the second, and any other value, negatives included, the third.
        /// </summary>
        public void OnToggleTypeChanged(int type)
        {
            transform.Find("ControlPanel/RoboticArmControl").gameObject.SetActive(false);
            transform.Find("ControlPanel/RoboticArmControlType2").gameObject.SetActive(false);
            transform.Find("ControlPanel/RoboticArmControlType3").gameObject.SetActive(false);

            if (type == 0)
            {
                transform.Find("ControlPanel/RoboticArmControl").gameObject.SetActive(true);
            } else if(type == 1)
            {
                transform.Find("ControlPanel/RoboticArmControlType2").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("ControlPanel/RoboticArmControlType3").gameObject.SetActive(true);
            }
        }
    }
}
