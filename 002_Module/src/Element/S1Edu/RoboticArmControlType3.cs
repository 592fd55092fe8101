/*
 * Sends a robotic arm pose every frame from an arm joystick and a claw slider, through the
 * controller picked for simulator or real mode.
 */
using UnityEngine;
using Base.CONTROL;
using COMMON;

namespace Element.S1Edu
{
    public class RoboticArmControlType3 : MonoBehaviour
    {
        private IControl mController;

        private ArmJoystick armJoystick;
        private ControlSlider slider3;

        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            armJoystick = transform.Find("ArmJoystick").GetComponent<ArmJoystick>();
            slider3 = transform.Find("ControlSlider3").GetComponent<ControlSlider>();
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The joystick's x is negated for the first channel while y is sent as is, and the
            // claw Delta is negated as in RoboticArmControlType2.
            mController.SendRobotArmPose(true, true, true, true, false, -armJoystick.Delta.x, armJoystick.Delta.y, 0, -slider3.Delta);
        }
    }
}
