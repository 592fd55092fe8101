/*
 * Hides this object whenever GoHome fires; the listener lives from Awake to OnDestroy, so it still
 * fires while the object is inactive.
 */
using UnityEngine;
using COMMON;
using static BRIREREL.Foundations.BaseEventMachine;
using Virtual;

namespace Module.LAB.View
{
public class ModuleIntroductionView : MonoBehaviour
{

    #region private methods
    private void Awake()
    {
        COMMON.EventMachine.Register(VirtualControlEvent.GoHome,  OnWebPageGoHome);
    }
    private void OnDestroy()
    {
        COMMON.EventMachine.Unregister(VirtualControlEvent.GoHome, OnWebPageGoHome);
    }
    public void OnBackButtonCLick()
    {
        // Sending GoHome also reaches OnWebPageGoHome here, so the back button hides this object
        // through the event rather than directly.
        COMMON.EventMachine.SendEvent(VirtualControlEvent.GoHome);             
    }
    #endregion
    #region private event methods
    private void OnWebPageGoHome(params object[] args)
    {
        gameObject.SetActive(false);
    }
    #endregion
}
}
