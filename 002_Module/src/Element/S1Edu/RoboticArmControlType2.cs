/*
 * Sends a robotic arm pose every frame from two standard sliders and a claw control slider,
 * through the controller picked for simulator or real mode.
 */
using UnityEngine;
using Base.CONTROL;
using UnityEngine.UI;
using COMMON;

namespace Element.S1Edu
{
    public class RoboticArmControlType2 : MonoBehaviour
    {
        private IControl mController;

        private Slider slider1;
        private Slider slider2;
        private ControlSlider slider3;

        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            slider1 = transform.Find("Slider1").GetComponent<Slider>();
            slider2 = transform.Find("Slider2").GetComponent<Slider>();
            slider3 = transform.Find("ControlSlider3").GetComponent<ControlSlider>();
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Subtracting 1 makes a slider value of 1 send zero. The claw Delta is negated, and
            // unlike the other layouts the fifth flag is true.
            mController.SendRobotArmPose(true, true, true, true, true, slider1.value - 1, slider2.value - 1, 0, -slider3.Delta);
        }
    }
}
