/*
 * Edits the judge and skill settings of the multiplayer configuration through UI controls. Each
 * enable and each restore reloads every slider and the gun switch from ConfigurationManager,
 * converting stored units into display units. The setter handlers convert a control value back and
 * write one or two entries. Times are stored in milliseconds and shown in seconds, and overheat
 * rates are stored as 2000 divided by the slider value. OnDone sends a configuration-done event
 * and destroys the panel.
 */
using COMMON;
using BRIREREL.Foundations;
using UnityEngine;

namespace Module.Battle.View
{
    public class ViewBattleAdvanced : MonoBehaviour
    {
        void OnEnable()
        {
            // Reloading on enable makes the controls show the stored configuration, including any
            // changes made while the panel was disabled.
            ResetView();
        }

        void ResetView()
        {
            Debug.LogWarning("-------------> ResetView !");
            // Every judge control below is looked up by path under this content node.
            Transform common = transform.Find("Background/AdvancedView/Viewport/Content");
            // The switch is on when Gun is 0, which matches OnSetGun(true) writing Gun 0.
            common.Find("GunNode/SwitchButton").GetComponent<UnityEngine.UI.ButtonSwitch>().isOn = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value") ==0;
            // Integer division truncates to whole seconds, so a stored 90500 shows as 90.
            common.Find("TimeNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value")/1000;
            common.Find("MaxHPNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
            common.Find("BulletATKNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData","JudgeConfiguration","Hit","value");
            // Float division keeps the fraction, so a stored 1500 shows as 1.5.
            common.Find("MaxSpeedNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxSpeed", "value")/1000f;
            common.Find("BulletFrequencyNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData","JudgeConfiguration","ShootingFrequency","value");
            // This is the inverse of OnSetOverheatIncrease: a stored 500 shows as 2000/500 = 4.
            // Both cooling sliders below use the same mapping.
            common.Find("OverheatNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = 2000f / ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value");
            common.Find("OverheatRestoreNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = 2000f / ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool1", "value");
            common.Find("OverheatCoolNode/Slider").GetComponent<UnityEngine.UI.Slider>().value = 2000f / ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool2", "value");

            common = transform.Find("Background/AdvancedView/Viewport/Content/SkillsNode");
            // Skill and buff cooldowns are stored in milliseconds and shown as whole seconds by
            // integer division; for example, 3000 shows as 3.
            common.Find("Vertigo/CDSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Vertigo", "cd")/1000;
            common.Find("Vertigo/BuffSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "buffConfiguration", "Vertigo", "cd")/1000;
            common.Find("Blindness/CDSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Blindness", "cd")/1000;
            common.Find("Blindness/BuffSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "buffConfiguration", "Blindness", "cd")/1000;
            common.Find("Invincible/CDSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Invincible", "cd")/1000;
            common.Find("Invincible/BuffSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "buffConfiguration", "Invincible", "cd")/1000;
            common.Find("SpeedUp/CDSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "SpeedUp", "cd")/1000;
            common.Find("SpeedUp/BuffSlider").GetComponent<UnityEngine.UI.Slider>().value = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "buffConfiguration", "SpeedUp", "cd")/1000;
        }

        public void OnDone() {
            // The event is sent before the panel is destroyed, and Destroy takes effect at the end
            // of the frame.
            EventMachine.It.Send(BattleEventID.EventID_UIConfigurationDone);
            UnityEngine.Object.Destroy(gameObject);
        }

        public void OnRestoreDefault()
        {
            // Sends the restore request first, then reloads all controls from whatever
            // ConfigurationManager holds after that.
            EventMachine.It.Send(BattleEventID.EventID_UIConfigurationRestore);
            ResetView();
        }

        public void OnSetMode(float value)
        {
            ConfigurationManager.SetValue((int)value, "MultiPlayerConfigurationData", "JudgeConfiguration","Mode","value");
        }

        public void OnSetTime(float value)
        {
            // The cast applies before the multiplication, so a slider value of 2.7 stores 2000
            // milliseconds.
            ConfigurationManager.SetValue((int)value*1000, "MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");
        }

        public void OnSetGun(bool value) {
            Debuger.Log("log_ver1.0", "OnSetGun:" + value);
            // Writes two entries inversely: true gives ArmorEnable 1 and Gun 0, while false gives
            // ArmorEnable 0 and Gun 1.
            ConfigurationManager.SetValue(value ? 1 : 0 , "MultiPlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
            ConfigurationManager.SetValue(value? 0 : 1 , "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
        }

        public void OnSetMaxHP(float value) {
            // Max HP, hit and shooting frequency are stored as the slider value truncated to an
            // int, with no unit conversion.
            ConfigurationManager.SetValue((int)value, "MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
        }

        public void OnSetHit(float value){
            ConfigurationManager.SetValue((int)value , "MultiPlayerConfigurationData", "JudgeConfiguration", "Hit", "value");
        }

        public void OnSetMaxSpeed(float value) {
            // Here the multiplication happens before the cast, so 1.5 stores 1500, which ResetView
            // reads back as 1.5.
            ConfigurationManager.SetValue((int)(value * 1000), "MultiPlayerConfigurationData", "JudgeConfiguration", "MaxSpeed", "value");
        }

        public void OnSetShootingFrequency(float value) {
            ConfigurationManager.SetValue((int)value, "MultiPlayerConfigurationData", "JudgeConfiguration", "ShootingFrequency", "value");
        }

        public void OnSetOverheatIncrease(float value) {
            // Stored as 2000 divided by the slider value and truncated; for example, 3 stores 666,
            // which ResetView shows as about 3.003.
            ConfigurationManager.SetValue((int)(2000/value), "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value");
        }

        public void OnSetOverheatCool1(float value) {
            // Both cooling rates use the same 2000 / value mapping as OverheatIncrease.
            ConfigurationManager.SetValue((int)(2000 / value), "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool1", "value");
        }

        public void OnSetOverheatCool2(float value) {
            ConfigurationManager.SetValue((int)(2000 / value), "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool2", "value");
        }

        public void OnSetSkillVertigo(float cd)
        {
            // As with time, the cast applies before multiplying, so 4.8 seconds stores 4000. The
            // same holds for every cooldown setter below.
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "SkillConfiguration", "Vertigo", "cd");
        }

        public void OnSetBuffVertigo(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "buffConfiguration", "Vertigo", "cd");
        }

        public void OnSetSkillBlindness(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "SkillConfiguration", "Blindness", "cd");
        }

        public void OnSetBuffBlindness(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "buffConfiguration", "Blindness", "cd");
        }

        public void OnSetSkillInvincible(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "SkillConfiguration", "Invincible", "cd");
        }

        public void OnSetBuffInvincible(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "buffConfiguration", "Invincible", "cd");
        }
        public void OnSetSkillSpeedUp(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "SkillConfiguration", "SpeedUp", "cd");
        }
        public void OnSetBuffSpeedUp(float cd)
        {
            ConfigurationManager.SetValue((int)cd*1000 , "MultiPlayerConfigurationData", "buffConfiguration", "SpeedUp", "cd");
        }
    }
}
