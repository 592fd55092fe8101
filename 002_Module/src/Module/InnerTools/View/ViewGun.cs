/*
 * Launcher tool panel for a water gun and an infrared gun, each with its own fire-mode choice and
 * parameter controls. Mode toggles and edits for either gun (type 0 for water, 1 for infrared)
 * update the stored mode and show only the control that mode uses. They then rebuild a fire-mode
 * value from those controls in SendFireModel. Holding a fire button runs a coroutine that pushes
 * the fire value every frame until release. A key listener counts successful water-gun fire pushes
 * into a static counter shown on the panel.
 */
using BRIREREL;
using BRIREREL.Foundations;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
namespace Module.InnerTools.View
{
    public class ViewGun : UITool
    {
        /// <summary>
        /// Mode ids 0, 1 and 2 stand for single, many and continuous; both guns start at single
        /// with id 0.
        /// </summary>
        private GunFireMode currentMode = GunFireMode.single;
        private int currentModeID = 0;

        private GunFireMode insfraredCurrentMode = GunFireMode.single;
        private int insfraredCurrentModeID = 0;

        public Slider slider;
        public InputField timeField;

        public Toggle singleToggle;
        public Toggle manyToggle;
        public Toggle continuousToggle;

        public Slider insfraredSlider;
        public InputField insfraredTimeField;

        public Toggle insfraredSingleToggle;
        public Toggle insfraredManyToggle;
        public Toggle insfraredContinuousToggle;

        /// <summary>
        /// Static, so the count is shared by every ViewGun instance and survives the panel being
        /// destroyed and recreated.
        /// </summary>
        private static int mFireNum = 0;

        public override string GetName()
        {
            return "发射机构";
        }

        private void Start()
        {
            GetCurrentFireMode();

            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, this, result =>
            {
                if (result.Succeeded)
                {
                    // Goes through the property so the on-screen count is refreshed too.
                    FireNum += 1;
                }
            }, true);
        }

        private void OnDestroy()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }

        private void GetCurrentFireMode()
        {

        }

        public void OnChangeSilder(int type)
        {
            SendFireModel(type);
        }

        /// <summary>
        /// type 0 checks the water-gun field and any other type checks the infrared one.
        /// </summary>
        public void OnTimeFiledEditEnd(int type)
        {
            int time = 0;
            if (type == 0)
            {
                // Values under 50 and text that is not an integer are both replaced with "50", so
                // the uint.Parse in SendFireModel sees a number of at least 50; "30" and "abc"
                // both become "50", while "120" is kept.
                if (int.TryParse(timeField.text, out time))
                {
                    if (time < 50)
                    {
                        timeField.text = "50";
                    }
                }
                else
                {
                    timeField.text = "50";
                }
            }
            else
            {
                if (int.TryParse(insfraredTimeField.text, out time))
                {
                    if (time < 50)
                    {
                        insfraredTimeField.text = "50";
                    }
                }
                else
                {
                    insfraredTimeField.text = "50";
                }
            }

            SendFireModel(type);
        }

        public void OnChangeWaterMode(int id)
        {
            // Re-selecting the current mode does nothing; since currentModeID starts at 0,
            // choosing single first is also ignored.
            if (id == currentModeID)
            {
                return;
            }
            currentModeID = id;

            switch (id)
            {
                case 0:
                    {
                        currentMode = GunFireMode.single;
                        slider.gameObject.SetActive(false);
                        timeField.gameObject.SetActive(false);
                        SendFireModel(0);
                        break;
                    }
                case 1:
                    {
                        currentMode = GunFireMode.many;
                        // Only "many" shows the slider and only "continuous" shows the time field,
                        // matching which control SendFireModel reads for each mode.
                        slider.gameObject.SetActive(true);
                        timeField.gameObject.SetActive(false);
                        SendFireModel(0);
                        break;
                    }
                case 2:
                    {
                        currentMode = GunFireMode.continuous;
                        slider.gameObject.SetActive(false);
                        timeField.gameObject.SetActive(true);
                        SendFireModel(0);
                        break;
                    }
            }
        }

        public void OnChangeInsfraredMode(int id)
        {
            if (id == insfraredCurrentModeID)
            {
                return;
            }
            insfraredCurrentModeID = id;

            switch (id)
            {
                case 0:
                    {
                        insfraredCurrentMode = GunFireMode.single;
                        insfraredSlider.gameObject.SetActive(false);
                        insfraredTimeField.gameObject.SetActive(false);
                        SendFireModel(1);
                        break;
                    }
                case 1:
                    {
                        insfraredCurrentMode = GunFireMode.many;
                        insfraredSlider.gameObject.SetActive(true);
                        insfraredTimeField.gameObject.SetActive(false);
                        SendFireModel(1);
                        break;
                    }
                case 2:
                    {
                        insfraredCurrentMode = GunFireMode.continuous;
                        insfraredSlider.gameObject.SetActive(false);
                        insfraredTimeField.gameObject.SetActive(true);
                        SendFireModel(1);
                        break;
                    }
            }
        }

        public void OnWaterFire(int fire)
        {
            if (fire == 1)
            {
                // A value of 1 starts the per-frame send loop; any other value calls
                // StopAllCoroutines, which ends every loop running on this component, the infrared
                // one included.
                StartCoroutine(SendFire(0, fire));
            }
            else
            {
                StopAllCoroutines();
            }
        }

        public void OnInfraredFire(int fire)
        {
            if (fire == 1)
            {
                // Works like OnWaterFire with type 1; releasing either gun's button stops both
                // guns' loops.
                StartCoroutine(SendFire(1, fire));
            }
            else
            {
                StopAllCoroutines();
            }
        }

        public void OnResetFrequency()
        {
            FireNum = 0;
        }

        private int FireNum
        {
            get { return mFireNum; }
            set 
            {
                mFireNum = value;

                // The label is looked up by path each time the count is set.
                transform.Find("Viewport/Content/frequencyNode/Text").GetComponent<Text>().text = mFireNum.ToString();
            }
        }

        IEnumerator SendFire(int type, int fire)
        {
            Debuger.Error("log_ver1.0", "--------->SendFire : " + fire);
            while (true)
            {
                // Sends without waiting for a reply, once per frame, for as long as the coroutine
                // runs.
                if (type == 0)
                    Singleton<BRIRERELServiceManager>.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, (ulong)fire);
                else
                    Singleton<BRIRERELServiceManager>.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterInfraredGunInfraredGunFire, (ulong)fire);

                yield return null;
            }
        }

        void SendFireModel(int type)
        {
            uint mode = 0;
            uint fireMode = 0;
            if (type == 0)
            {
                // Mode numbers 1, 2 and 3 encode single, many and continuous; "many" carries the
                // slider value truncated to a whole number and "continuous" carries the time
                // field, so continuous with "120" gives mode 3, param 120.
                if (currentMode == GunFireMode.single)
                {
                    mode = 1;
                }
                else if (currentMode == GunFireMode.many)
                {
                    mode = 2;
                    fireMode = (uint)slider.value;
                }
                else if (currentMode == GunFireMode.continuous)
                {
                    mode = 3;
                    fireMode = uint.Parse(timeField.text);
                }
                BRIRERELWaterGunFireModeParamValue value = new BRIRERELWaterGunFireModeParamValue();
                // The mode is narrowed to ushort before the enum cast.
                value.mode = (BRIRERELWaterGunFireMode)(ushort)mode;
                value.param = fireMode;
            }
            else
            {
                // The infrared branch derives mode and param by the same rules from its own
                // controls.
                if (insfraredCurrentMode == GunFireMode.single)
                {
                    mode = 1;
                }
                else if (insfraredCurrentMode == GunFireMode.many)
                {
                    mode = 2;
                    fireMode = (uint)insfraredSlider.value;
                }
                else if (insfraredCurrentMode == GunFireMode.continuous)
                {
                    mode = 3;
                    fireMode = uint.Parse(insfraredTimeField.text);
                }
            }
        }
    }
}
