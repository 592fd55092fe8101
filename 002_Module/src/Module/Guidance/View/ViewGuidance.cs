/*
 * Switches the walkthrough's pages as SystemGuidance reports steps and failures, and sends button
 * presses back to it. Awake registers both guidance handlers, wires the buttons, fills each page's
 * text and opens Step0; OnDestroy removes the handlers. Every page change goes through ShowPage,
 * so at most one page is active.
 */
using COMMON;
using Module.Guidance.System;
using UI;
using UnityEngine.UI;

namespace Module.Guidance.View
{
    /// <summary>
    /// The setup walkthrough (MT_Guidance): one page per step SystemGuidance starts, "Step0" (waiting
    /// for the robot), "Step1" (activation), "Step2" (wheel addressing), "Step3" (armor addressing) and
    /// "Step5" (done), and "Failure" when a step fails. "ButtonStart" on pages 1 to 3 starts that step;
    /// "ButtonFinish" on the last page and "ButtonExit" on the failure page end the walkthrough.
    /// </summary>
    public class ViewGuidance : UIView
    {
        /// <summary>
        /// Numbers of the step pages. A step number not listed here matches no page, so ShowPage
        /// hides them all.
        /// </summary>
        private static readonly int[] kPages = { 0, 1, 2, 3, 5 };

        private void Awake()
        {
            EventMachine.Register(GuidanceEventID.EventID_GuidanceStartStep, OnGuidanceStartStep);
            EventMachine.Register(GuidanceEventID.EventID_GuidanceFailure, OnGuidanceFailure);
            // Each lambda captures a fixed step, so the Step2 button always asks for MotorAddress,
            // whatever page is showing.
            transform.Find("Step1/ButtonStart").GetComponent<Button>().onClick.AddListener(() => OnStartButtonClick(SystemGuidance.state.DeviceActivation));
            transform.Find("Step2/ButtonStart").GetComponent<Button>().onClick.AddListener(() => OnStartButtonClick(SystemGuidance.state.MotorAddress));
            transform.Find("Step3/ButtonStart").GetComponent<Button>().onClick.AddListener(() => OnStartButtonClick(SystemGuidance.state.AmorAddress));
            transform.Find("Step5/ButtonFinish").GetComponent<Button>().onClick.AddListener(OnEndButtonClick);
            transform.Find("Failure/ButtonExit").GetComponent<Button>().onClick.AddListener(OnEndButtonClick);
            foreach (int page in kPages)
            {
                // Page n gets the text under key guidance_stepn_info, e.g. guidance_step3_info for
                // Step3.
                transform.Find("Step" + page + "/Text").GetComponent<Text>().text = Languages.GetTextByKey("guidance_step" + page + "_info");
            }
            transform.Find("Failure/Text").GetComponent<Text>().text = Languages.GetTextByKey("guidance_failure_info");
            ShowPage("Step0");
        }

        private void OnDestroy()
        {
            // Matches the registrations in Awake, so a destroyed view stops getting guidance
            // events.
            EventMachine.Unregister(GuidanceEventID.EventID_GuidanceStartStep, OnGuidanceStartStep);
            EventMachine.Unregister(GuidanceEventID.EventID_GuidanceFailure, OnGuidanceFailure);
        }

        private void OnGuidanceStartStep(params object[] args)
        {
            // args[0] is the step number: 2 shows Step2 and hides the others.
            ShowPage("Step" + (int)args[0]);
        }

        private void OnGuidanceFailure(params object[] args)
        {
            ShowPage("Failure");
        }

        private void OnStartButtonClick(SystemGuidance.state step)
        {
            EventMachine.SendEvent(GuidanceEventID.EventID_UI2GuidanceActive, step);
        }

        private void OnEndButtonClick()
        {
            // Both end buttons send the same end state, whether the walkthrough finished or
            // failed.
            EventMachine.SendEvent(GuidanceEventID.EventID_UI2GuidanceState, SystemGuidance.state.end);
        }

        private void ShowPage(string name)
        {
            foreach (int page in kPages)
            {
                transform.Find("Step" + page).gameObject.SetActive(name == "Step" + page);
            }
            // Set after the step pages, so Failure shows only for that exact name and any step
            // name turns it off.
            transform.Find("Failure").gameObject.SetActive(name == "Failure");
        }
    }
}
