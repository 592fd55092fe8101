/*
 * Drives the referee-system debug panel. Start first fills the six armor hit counters from
 * BRIRERELPlayerPrefs. It then subscribes to the HP, armor-hit, ability-attack, water-gun speed
 * and frequency keys, and writes each successful result into a Text node found by path under
 * Viewport/Content. It also reads the current role and color settings once to seed their sliders,
 * and the button handlers read those sliders back to send settings or ability attacks, or to
 * trigger revive and kill. Every subscription passes this as its owner, so OnDestroy can drop them
 * all with one StopListening call.
 */
using UnityEngine;
using BRIREREL;
using System;
using UnityEngine.UI;
using BRIREREL.Foundations;
using MathEx;

namespace Module.InnerTools.View
{
    public class ViewJudge : UITool
    {
        public override string GetName()
        {
            return "裁判系统";
        }


        void OnDestroy()
        {
            // Drops the listeners registered in Start, each of which was keyed to this component;
            // without it their callbacks could still run transform.Find after the panel is gone.
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        // Use this for initialization
        void Start()
        {
            // Shows the stored counts at once, before any hit event arrives, so the counters are
            // not blank when the panel opens.
            OnGetArmorAttackedNum();

            //监听当前血量更改情况
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, this, (result) =>
            {
                // Failed results are ignored and the previous text stays in place; every listener
                // below follows the same rule.
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/SendHPNode/currentHP").GetComponent<Text>().text = "当前血量: " + result.Value.IntValue;
                }
            });

            //监听总血量更改情况
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, this, (result) =>
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/SendHPNode/totalHP").GetComponent<Text>().text = "总血量: " + result.Value.IntValue;
                }
            });

            //监听装甲被打事件
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorUnderAttack, this, (result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELArmorUnderAttackParamValue value = result.Value as BRIRERELArmorUnderAttackParamValue;

                    string hitString = "水弹";
                    // Every branch assigns hitString, so its initial value never shows on its own;
                    // any attack type other than WaterAmmunition or Impact falls through to the
                    // third label.
                    if (value.attackType == BRIRERELArmorUnderAttackType.WaterAmmunition)
                    {
                        hitString = "水弹";
                    }
                    else if (value.attackType == BRIRERELArmorUnderAttackType.Impact)
                    {
                        hitString = "碰撞";
                    }
                    else
                    {
                        hitString = "手敲";
                    }

                    // Each field of the hit payload goes to its own node: index gets an "ID = "
                    // prefix, and the mic and acc values are turned into text by concatenating
                    // them with an empty string.
                    transform.Find("Viewport/Content/HitTypeNode/Text").GetComponent<Text>().text = hitString;
                    transform.Find("Viewport/Content/HitedArmorNode/Text").GetComponent<Text>().text = "ID = " + value.index;
                    transform.Find("Viewport/Content/MICPowerNode/Text").GetComponent<Text>().text = "" + value.micValue;
                    transform.Find("Viewport/Content/ACCNode/Text").GetComponent<Text>().text = "" + value.accValue;
                    transform.Find("Viewport/Content/TeamID/Text").GetComponent<Text>().text = value.teamID.ToString();
                    transform.Find("Viewport/Content/RoleID/Text").GetComponent<Text>().text = value.playerID.ToString();
                    transform.Find("Viewport/Content/Damage/Text").GetComponent<Text>().text = value.damage.ToString();


                    // Re-reads the six armor counters through a ClockMachine clock created with
                    // 0.5f instead of right away; a new clock is created for every hit event.
                    Singleton<ClockMachine>.Instance.CreateClock(0.5f, OnGetArmorAttackedNum);
                }
            });

            // 监听技能攻击事件
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, this, (result) =>
             {
                 if (result.Succeeded)
                 {
                     // Received ability attacks are shown by player, skill and device ID, the same
                     // fields that OnSendSkillButtonClicked packs into this payload type.
                     BRIRERELAbilitiesAttackParamValue value = result.Value as BRIRERELAbilitiesAttackParamValue;
                     transform.Find("Viewport/Content/ReveiveRobotIDNode/Text").GetComponent<Text>().text = value.playerID.ToString();
                     transform.Find("Viewport/Content/ReveiveSkillIDNode/Text").GetComponent<Text>().text = value.skillID.ToString();
                     transform.Find("Viewport/Content/ReveiveDeviceIDNode/Text").GetComponent<Text>().text = value.deviceID.ToString();
                 }
             });

            //监听当前射速
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterWaterGunShootSpeed, this, (result) =>
             {
                 if (result.Succeeded)
                 {
                     // Speed is shown as a float with an "m/s" suffix, while the frequency below
                     // is shown as an integer with "Hz".
                     transform.Find("Viewport/Content/ShootSpeedNode/Text").GetComponent<Text>().text = result.Value.FloatValue + "m/s";
                 }
             });
            //监听当前射频
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterWaterGunShootFrequency, this, (result) =>
            {
                if (result.Succeeded)
                {
                    transform.Find("Viewport/Content/ShootFrequencyNode/Text").GetComponent<Text>().text = result.Value.IntValue + "Hz";
                }
            });

            //获取当前队伍和ID设置
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, (result) =>
            {
                if (result.Succeeded)
                {
                    // This is a one-time read, not a subscription: numberOfTeams seeds the team
                    // slider and playerID seeds the role slider, so sending without moving them
                    // resends the same values; Unity's Slider clamps an assigned value to its min
                    // and max.
                    BRIRERELGameRoleConfigParamValue value = result.Value as BRIRERELGameRoleConfigParamValue;
                    transform.Find("Viewport/Content/SendTeamIDNode/slider").GetComponent<Slider>().value = value.numberOfTeams;
                    transform.Find("Viewport/Content/SendRoleIDNode/slider").GetComponent<Slider>().value = value.playerID;
                }
            });

            //获取当前颜色层设置
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, (result) =>
            {
                if (result.Succeeded)
                {
                    // Seeds the R, G and B sliders once; later changes to the color config do not
                    // update them, because this is not a subscription.
                    BRIRERELGameColorConfigParamValue value = result.Value as BRIRERELGameColorConfigParamValue;
                    transform.Find("Viewport/Content/SendColorRNode/slider").GetComponent<Slider>().value = value.R;
                    transform.Find("Viewport/Content/SendColorGNode/slider").GetComponent<Slider>().value = value.G;
                    transform.Find("Viewport/Content/SendColorBNode/slider").GetComponent<Slider>().value = value.B;
                }
            });
        }


        public void OnSendSkillButtonClicked()
        {
            try
            {
                // Any exception in this block, such as a node missing on a Find path, is caught
                // and logged so it does not propagate out of the button handler.
                Slider robotIDSlider = transform.Find("Viewport/Content/RobotIDNode/slider").GetComponent<Slider>();
                Slider skillIDSlider = transform.Find("Viewport/Content/SkillIDNode/slider").GetComponent<Slider>();
                Slider deviceIDSlider = transform.Find("Viewport/Content/DeviceIDNode/slider").GetComponent<Slider>();

                // The int casts truncate the slider values toward zero, so a slider at 2.7 sends
                // 2.
                int playId = (int)robotIDSlider.value;
                int skillId = (int)skillIDSlider.value;

                // The constructor takes the device ID first, then the skill, then the player,
                // which is the reverse of the order the sliders are read above.
                BRIRERELAbilitiesAttackParamValue parm = new BRIRERELAbilitiesAttackParamValue((int)deviceIDSlider.value, skillId, playId);
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack, parm, (result) =>
                {
                    // The outcome is only logged; the panel itself shows nothing on success or
                    // failure.
                    if (result.Succeeded)
                    {
                        Debuger.Log("log_ver1.0", "RM: BRIRERELRobomasterSystemAbilitiesAttack Succeeded!");
                    }
                    else
                    {
                        Debuger.Log("log_ver1.0", "RM: BRIRERELRobomasterSystemAbilitiesAttack Failed! ");
                    }
                });
            }
            catch (Exception e)
            {
                Debuger.Log("log_ver1.0", "OnSendSkillButtonClicked " + e);
            }

        }

        public void OnHPResetButtonClicked()
        {
            // Revive is sent with no parameter and no callback, so its result is never observed;
            // OnKillButtonClicked works the same way.
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemRevive, null);
        }

        public void OnKillButtonClicked()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemKill, null);
        }

        public void OnSyncHPValueChanged(float value)
        {
        }

        //清除装甲被打的计数，每次进入场地前都需要
        public void ClearArmorAttackCnt()
        {
            // Armors are numbered 1 through 6 and stored under "armor_1" to "armor_6". Both the
            // stored count and its label are zeroed, so the panel matches storage without a
            // reload.
            for (int i = 1; i <= 6; i++)
            {
                BRIRERELPlayerPrefs.SetInt("armor_" + i, 0);
                transform.Find("Viewport/Content/armorAttackedNode_" + i + "/Text").GetComponent<Text>().text = 0.ToString();
            }
        }

        //显示被打计数
        private void OnGetArmorAttackedNum()
        {
            for (int i = 1; i <= 6; i++)
            {
                // A key that was never written reads as 0 through the default argument.
                int cnt = BRIRERELPlayerPrefs.GetInt("armor_" + i, 0);
                transform.Find("Viewport/Content/armorAttackedNode_" + i + "/Text").GetComponent<Text>().text = cnt.ToString();
            }
        }


        //发送机器人基础设置
        public void OnSendTeamIDAndRoleIDClicked()
        {
            BRIRERELGameRoleConfigParamValue value = new BRIRERELGameRoleConfigParamValue();
            // The slider floats are truncated to int. The team slider maps to numberOfTeams, which
            // matches how Start seeded it.
            value.numberOfTeams = (int)transform.Find("Viewport/Content/SendTeamIDNode/slider").GetComponent<Slider>().value;
            value.playerID = (int)transform.Find("Viewport/Content/SendRoleIDNode/slider").GetComponent<Slider>().value;
            // Sent with a null callback, so a failure goes unreported; OnSendColorClicked does the
            // same for the color config.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, value, null);

        }

        //发送机器人颜色层设置
        public void OnSendColorClicked()
        {
            BRIRERELGameColorConfigParamValue value = new BRIRERELGameColorConfigParamValue();
            // Each channel comes from its own slider and is truncated to int; the only range limit
            // is each slider's own min and max.
            value.R = (int)transform.Find("Viewport/Content/SendColorRNode/slider").GetComponent<Slider>().value;
            value.G = (int)transform.Find("Viewport/Content/SendColorGNode/slider").GetComponent<Slider>().value;
            value.B = (int)transform.Find("Viewport/Content/SendColorBNode/slider").GetComponent<Slider>().value;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, value, null);
        }
    }
}
