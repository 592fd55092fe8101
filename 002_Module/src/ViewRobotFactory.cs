/*
 * A UITool page that, in Awake, sets two toggles from the cross-activate global flag and the robot
 * activation's background-activate setting. The toggle handlers are empty, so switching them
 * changes nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using BRIREREL.Foundations;
using BRIREREL;
using Module.RobotFactory.System;

public class ViewRobotFactory : Module.InnerTools.UITool
{
    public override string GetName()
    {
        return "工厂工具";
    }
    private void Awake()
    {
        Toggle crossActivateSwitch = transform.Find("Viewport/Content/CrossActivateSwitchNode/Toggle").GetComponent<Toggle>();
        crossActivateSwitch.isOn = FactoryGlobalValue.isCrossActivate;
        // Assumes the activation controller returns a non-null activation;
        // GetBackgroundActivateEnabled is called on it directly.
        BRIRERELRobotActivation activation = BRIRERELControllerManager.Instance().GetActivationController().GetRobotActivation();
        Toggle isactivateEnable = transform.Find("Viewport/Content/ActivateEnableNode/Toggle").GetComponent<Toggle>();
        isactivateEnable.isOn = activation.GetBackgroundActivateEnabled();

    }

    void Update()
    {
    }

    public void OnCrossActivateSwitchNode(bool value)
    {
    }

    public void OnBackgroundActivateSwitched(bool value)
    {
    }
};
