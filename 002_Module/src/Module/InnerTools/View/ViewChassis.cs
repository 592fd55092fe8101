/*
 * Drives a chassis tuning panel with three switchable sub-views: mode sliders that stream speed or
 * follow commands, a parameter page, and a readout for four ESC motors. Awake resolves every UI
 * reference by hierarchy path before Start subscribes to motor updates, so the callbacks find
 * their Text fields already set. Speed and follow are mutually exclusive: starting one stops the
 * other, and stopping one zeroes its sliders. Each change sends one packed unsigned word built by
 * sendSpeedAndFollow. Subscriptions are owned by this component and dropped together in OnDestroy.
 */
namespace Module.InnerTools.View{
	using UnityEngine;
	using UnityEngine.UI;

	using BRIREREL;
	using BRIREREL.Foundations;
	using Base.TOOL;

	public class ViewChassis : UITool {
		public enum ChassisSettingMode{
			speed, follow
		}

		/// <summary>
		/// True while speed mode streams commands. At most one of this and isFollowRunning is true,
		/// because each setter turns the other off first.
		/// </summary>
		private bool isSpeedRunning; 
		private bool isFollowRunning; 

		private Slider speedXSlider;
		private Slider speedYSlider;
		private Slider speedZSlider;

		private Slider followSpeedXSlider;
		private Slider followSpeedYSlider;
		private Slider followSpeedZSlider;

		/// <summary>
		/// Its selected index is sent as-is by SetCarControlMode.
		/// </summary>
		private Dropdown controlMode;

		private GameObject modeNode;
		private GameObject paramNode;
		private GameObject electronicNode;

		//Electronic Info
		private Text motorAngular1Text;
		private Text motorAngle1Text;

		private Text motorAngular2Text;
		private Text motorAngle2Text;

		private Text motorAngular3Text;
		private Text motorAngle3Text;

		private Text motorAngular4Text;
		private Text motorAngle4Text;

		//Param
		private  Slider paramSpeedXMaxSlider;
		private  Slider paramSpeedYMaxSlider;
		private  Slider paramSpeedZMaxSlider;
		private  Slider paramSlopeXSlider;
		private  Slider paramSlopeYSlider;
		private  Slider paramSlopeZSlider;
		private  Slider paramSlopeBreakXSlider;
		private  Slider paramSlopeBreakYSlider;
		private  Slider paramSlopeBreakZSlider;

		public override string GetName(){
			return "底盘";
		}

		/// <summary>
		/// Both lookup methods must run here, before Start registers listeners that write into the
		/// found Text fields.
		/// </summary>
		private void Awake(){
			FindUIComponent();
			FindParamUIComponent();
            GetParamCurrentValue();
        }

		private void OnDestroy(){
			// Removes every key listener registered with this instance as owner, so the ESC
			// callbacks stop touching Text objects after destruction.
			BRIRERELServiceManager.Instance.Command.StopListening(this);
		}

		/// <summary>
		/// Transform.Find returns null for a path missing from the hierarchy. A renamed node makes
		/// the following gameObject or GetComponent access throw, and the fields after it stay
		/// unset.
		/// </summary>
		private void FindUIComponent(){
			modeNode = this.transform.Find("modeScrollView").gameObject;
			paramNode = this.transform.Find("paramScrollView").gameObject;
			electronicNode = this.transform.Find("electronicScrollView").gameObject;

			speedXSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/speedXNode/speedXSlider")).GetComponent<Slider>();
			speedYSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/speedYNode/speedYSlider")).GetComponent<Slider>();
			speedZSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/speedZNode/speedZSlider")).GetComponent<Slider>();

			followSpeedXSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/followSpeedXNode/followSpeedXSlider")).GetComponent<Slider>();
			followSpeedYSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/followSpeedYNode/followSpeedYSlider")).GetComponent<Slider>();
			followSpeedZSlider = this.transform.Find(string.Format(@"modeScrollView/Viewport/Content/followSpeedZNode/followSpeedZSlider")).GetComponent<Slider>();

			controlMode = this.transform.Find("modeScrollView/Viewport/Content/ControlCarModeNode/Dropdown").GetComponent<Dropdown>();

			motorAngular1Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngular1/Text").GetComponent<Text>();
			motorAngle1Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngle1/Text").GetComponent<Text>();

			motorAngular2Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngular2/Text").GetComponent<Text>();
			motorAngle2Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngle2/Text").GetComponent<Text>();

			motorAngular3Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngular3/Text").GetComponent<Text>();
			motorAngle3Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngle3/Text").GetComponent<Text>();

			motorAngular4Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngular4/Text").GetComponent<Text>();
			motorAngle4Text = this.transform.Find("electronicScrollView/Viewport/Content/motorAngle4/Text").GetComponent<Text>();
		}

        private void Start()
        {
            ListeningEscInfo();
        }

        /// <summary>
        /// Registers one listener per ESC key. Each callback writes that motor's speed with default
        /// formatting and its degree to one decimal, e.g. 12.345 shows as "12.3". A failed result
        /// leaves the previous text in place.
        /// </summary>
        private void ListeningEscInfo()
        {
            //ESC 1
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCMotorInfomation1, this, result => {
                if (result.Succeeded)
                {
                    BRIRERELChassisEscParamValue value = result.Value as BRIRERELChassisEscParamValue;
                    motorAngular1Text.text = value.speed.ToString();
                    motorAngle1Text.text = value.degree.ToString("F1");
                }

            },true);

            //ESC 2
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCMotorInfomation2, this, result => {
                if (result.Succeeded)
                {
                    BRIRERELChassisEscParamValue value = result.Value as BRIRERELChassisEscParamValue;
                    motorAngular2Text.text = value.speed.ToString();
                    motorAngle2Text.text = value.degree.ToString("F1");
                }

            }, true);

            //ESC 3
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCMotorInfomation3, this, result => {
                if (result.Succeeded)
                {
                    BRIRERELChassisEscParamValue value = result.Value as BRIRERELChassisEscParamValue;
                    motorAngular3Text.text = value.speed.ToString();
                    motorAngle3Text.text = value.degree.ToString("F1");
                }

            }, true);

            //ESC 4
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.DJIESCMotorInfomation4, this, result => {
                if (result.Succeeded)
                {
                    BRIRERELChassisEscParamValue value = result.Value as BRIRERELChassisEscParamValue;
                    motorAngular4Text.text = value.speed.ToString();
                    motorAngle4Text.text = value.degree.ToString("F1");
                }

            }, true);
        }

		/// <summary>
		/// Index 0, 1 and 2 show the mode, parameter and electronic panels respectively and hide
		/// the other two. Any other index hides all three.
		/// </summary>
		public void chooseViewActice(int index){
			modeNode.SetActive(index == 0);
			paramNode.SetActive(index == 1);
			electronicNode.SetActive(index == 2);
		}

		public void SetCarControlMode(){
			// Dropdown.value is the zero-based option index, wrapped as a long parameter.
			BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue (controlMode.value);
			BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELMainControllerChassisCarControlMode, paramValue);
		}

		/// <summary>
		/// The early return means a repeated call with the same state sends nothing, and it stops
		/// the two setters from recursing into each other. Turning on while follow runs first stops
		/// follow, which sends its stop word, then sets the flag and sends the speed word. Turning
		/// off zeroes the sliders first, so the stop word carries zeroed axes.
		/// </summary>
		public void setCarSpeedRunning(bool shouldRun){
			if(shouldRun == isSpeedRunning){
				return;
			}

			if(shouldRun == false){
				resetSliderValue(ChassisSettingMode.speed);
			}else{
				if(isFollowRunning == true){
					setCarFollowRunning(false);
				}
			}

			// The flag must change before sending, because sendSpeedAndFollow reads it for bit 0.
			isSpeedRunning = shouldRun;

			sendSpeedAndFollow(ChassisSettingMode.speed);
		}

		/// <summary>
		/// Mirrors setCarSpeedRunning for follow mode, with the same early return, the same
		/// ordering and the same stop-then-start sequence.
		/// </summary>
		public void setCarFollowRunning(bool shouldRun){
			if(shouldRun == isFollowRunning){
				return;
			}
			if(shouldRun == false){
				resetSliderValue(ChassisSettingMode.follow);
			}else{
				if(isSpeedRunning == true){
					setCarSpeedRunning(false);
				}
			}

			isFollowRunning = shouldRun;

			sendSpeedAndFollow(ChassisSettingMode.follow);
		}

		/// <summary>
		/// Resends the running mode with the latest slider values. Speed is checked first, and
		/// nothing is sent when neither mode runs.
		/// </summary>
		public void updateModeSliderValue(){
			if(isSpeedRunning){
				sendSpeedAndFollow(ChassisSettingMode.speed);
				return;
			}
			if(isFollowRunning){
				sendSpeedAndFollow(ChassisSettingMode.follow);
				return;
			}
		}

		/// <summary>
		/// Packs one 32-bit word: bit 0 is the running flag, bit 1 stays clear, the X field starts
		/// at bit 2, Y at bit 9 and Z at bit 16. Each slider value is multiplied by 10, truncated
		/// toward zero and offset by 35 for X and Y or 3600 for Z. Example with the mode running
		/// and X = 1.0, Y = 0, Z = 0: 1 | (45 &lt;&lt; 2 = 180) | (35 &lt;&lt; 9 = 17920) | (3600
		/// &lt;&lt; 16 = 235929600) gives 235947701.
		/// </summary>
		private void sendSpeedAndFollow(ChassisSettingMode mode){
			if(mode == ChassisSettingMode.speed){
				uint flag = isSpeedRunning == true ? 1 : (uint)0;

				// Truncation drops partial tenths, e.g. 0.26 becomes 2, which is 37 after the
				// offset.
				flag |= ((uint)(((int)(speedXSlider.value * 10) + 35)) << 2);
				flag |= ((uint)((int)(speedYSlider.value * 10) + 35) << 9);
				flag |= ((uint)((int)(speedZSlider.value * 10) + 3600) << 16);

				BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELMainControllerChassisSpeedMode,flag);
			}else{
				uint flag = isFollowRunning == true ? 1 : (uint)0;

				flag |= ((uint)(((int)(followSpeedXSlider.value * 10) + 35)) << 2);
				flag |= ((uint)((int)(followSpeedYSlider.value * 10) + 35) << 9);
				flag |= ((uint)((int)(followSpeedZSlider.value * 10) + 3600) << 16);

				BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELMainControllerChassisFollowMode,flag);
			}
		}

		/// <summary>
		/// Only the given mode's sliders are zeroed; the other mode keeps its values.
		/// </summary>
		private void resetSliderValue(ChassisSettingMode mode){
			if(mode == ChassisSettingMode.speed){
				speedXSlider.value = 0;
				speedYSlider.value = 0;
				speedZSlider.value = 0;
			}else{
				followSpeedXSlider.value = 0;
				followSpeedYSlider.value = 0;
				followSpeedZSlider.value = 0;
			}
		}

        //Param
        //---------------------------------------------------------------------------
        private void FindParamUIComponent()
        {
            // Resolves the nine parameter sliders under paramScrollView. As in FindUIComponent, a
            // wrong path throws here.
            paramSpeedXMaxSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/speedXMaxNode/speedXSlider")).GetComponent<Slider>();
            paramSpeedYMaxSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/speedYMaxNode/speedYSlider")).GetComponent<Slider>();
            paramSpeedZMaxSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/speedZMaxNode/speedZSlider")).GetComponent<Slider>();
            paramSlopeXSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeXNode/slopeXSlider")).GetComponent<Slider>();
            paramSlopeYSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeYNode/slopeYSlider")).GetComponent<Slider>();
            paramSlopeZSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeZNode/slopeZSlider")).GetComponent<Slider>();
            paramSlopeBreakXSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeBreakXNode/slopeBreakXSlider")).GetComponent<Slider>();
            paramSlopeBreakYSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeBreakYNode/slopeBreakYSlider")).GetComponent<Slider>();
            paramSlopeBreakZSlider = this.transform.Find(string.Format(@"paramScrollView/Viewport/Content/slopeBreakZNode/slopeBreakZSlider")).GetComponent<Slider>();
        }

        private void GetParamCurrentValue()
        {

        }

        public void SendAllParam()
        {

        }

    }
}
