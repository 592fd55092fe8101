using BRIREREL;
using UnityEngine;

namespace Base.CONTROL
{
    /// <summary>
    /// The simulated robot in the scene. UnRealController finds it by the "VirtualRobot" tag, drives
    /// it with Move/Fire/LED calls, and hears its state through Listener with the same keys and
    /// values RealController forwards from the real robot.
    /// </summary>
    public class VirtualRobot : MonoBehaviour, IVirtualRobot
    {
        // UnRealController scales chassis speeds by 25 per m/s and turn rates by 0.67 / 7.6 per
        // degree per second (SendUnderpanMove); Move undoes that scaling.
        private const float kMetresPerUnit = 1f / 25f;
        private const float kDegreesPerUnit = 7.6f / 0.67f;

        private bool mIsControlSelf = true;
        private float mHP;
        private float mMaxHP;
        private ushort mBullets;
        private ushort mMaxBullets;
        private int mRoleID;
        private int mTeamNum;
        private Color mLEDColor;
        private RobotListener mListener;

        private float mThrottle;
        private float mRoll;
        private float mPitch;
        private float mYaw;
        private UnderpanMode mUnderpanMode;
        private Transform mGimbal;
        private int mLastFire;

        public bool IsControlSelf
        {
            get { return mIsControlSelf; }
            set { mIsControlSelf = value; }
        }

        public float HP
        {
            get { return mHP; }
            set
            {
                mHP = value;
                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, mHP);
            }
        }

        public float MaxHP
        {
            get { return mMaxHP; }
            set
            {
                mMaxHP = value;
                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, mMaxHP);
            }
        }

        public ushort Bullets
        {
            get { return mBullets; }
            set { mBullets = value; }
        }

        public ushort MaxBullets
        {
            get { return mMaxBullets; }
            set { mMaxBullets = value; }
        }

        public int RoleID
        {
            get { return mRoleID; }
            set { mRoleID = value; }
        }

        /// <summary>
        /// The number of teams of the battle, as BattleBegin gives it.
        /// </summary>
        public int TeamNum
        {
            get { return mTeamNum; }
            set { mTeamNum = value; }
        }

        public int TeamID
        {
            get { return IControl.GetTeamID(mTeamNum, mRoleID); }
        }

        public Color LEDColor
        {
            get { return mLEDColor; }
        }

        public RobotListener Listener
        {
            get
            {
                if (mListener == null)
                {
                    mListener = new RobotListener();
                }
                return mListener;
            }
        }

        private void Awake()
        {
            tag = "VirtualRobot";
            mGimbal = transform.Find("Gimbal");
        }

        /// <summary>
        /// The last Move keeps driving the robot until a stop: the chassis moves forward by throttle
        /// and sideways by roll, pitch tilts the gimbal. Yaw turns the gimbal alone in tank mode and
        /// the whole robot otherwise.
        /// </summary>
        private void Update()
        {
            float dt = Time.deltaTime;
            transform.Translate(new Vector3(-mRoll, 0, mThrottle) * kMetresPerUnit * dt);
            float yaw = -mYaw * kDegreesPerUnit * dt;
            if (mUnderpanMode != UnderpanMode.UnderpanModeTank)
            {
                transform.Rotate(new Vector3(0, yaw, 0));
            }
            if (mGimbal != null)
            {
                mGimbal.Rotate(new Vector3(mPitch * kDegreesPerUnit * dt, mUnderpanMode == UnderpanMode.UnderpanModeTank ? yaw : 0, 0));
            }
        }

        public void Move(float throttle, float roll, float pitch, float yaw, UnderpanMode underpanMode)
        {
            mThrottle = throttle;
            mRoll = roll;
            mPitch = pitch;
            mYaw = yaw;
            mUnderpanMode = underpanMode;
        }

        public void StopGimbal()
        {
            mPitch = 0;
            mYaw = 0;
        }

        public void ResetGimbal()
        {
            StopGimbal();
            if (mGimbal != null)
            {
                mGimbal.localRotation = Quaternion.identity;
            }
        }

        public void StopUnderpan()
        {
            mThrottle = 0;
            mRoll = 0;
            mYaw = 0;
        }

        public void SendInfraredRay(int abilities, int device)
        {
            foreach (VirtualInfraredRay ray in GetComponentsInChildren<VirtualInfraredRay>())
            {
                ray.Enable = true;
            }
        }

        /// <summary>
        /// An infrared hit on this robot; the shooter is unknown here, so it is reported as -1 as
        /// VirtualArmor does.
        /// </summary>
        public void InfraredRayTrigger(int abilities, int device)
        {
            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, -1, abilities, device);
        }

        public void SendBuffActive(int senderID, int abilities)
        {
            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, senderID, abilities, abilities, true);
        }

        /// <summary>
        /// The zoom is taken at once; listeners hear the new factor.
        /// </summary>
        public void SendCameraDigitalZoom(long zoom, bool isSmooth)
        {
            Listener.Send(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, (int)zoom);
        }

        /// <summary>
        /// 1 presses the trigger and 0 releases it; each press is one shot.
        /// </summary>
        public void Fire(int value)
        {
            if (value == 1 && mLastFire != 1)
            {
                Listener.Send(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, value);
            }
            mLastFire = value;
        }

        /// <summary>
        /// A hit costs the struck value in HP, never going below zero.
        /// </summary>
        public void ArmorBeHited(int ID, int value, int attackID)
        {
            Listener.Send(BRIRERELKeys.BRIRERELArmorUnderAttack, ID, value, attackID);
            HP = Mathf.Max(mHP - value, 0);
        }

        public void SendRobotColor(Color color)
        {
            mLEDColor = color;
            foreach (VirtualLED led in GetComponentsInChildren<VirtualLED>())
            {
                led.SetLEDColor(color);
            }
        }

        public void SendLEDColor(BRIRERELArmorLED deviceID, ushort time, Color color)
        {
            foreach (VirtualLED led in GetComponentsInChildren<VirtualLED>())
            {
                if (led.LedID == deviceID)
                {
                    led.SetLEDColor(time, color);
                }
            }
        }

        public void SendLEDClose(BRIRERELArmorLED deviceID)
        {
            foreach (VirtualLED led in GetComponentsInChildren<VirtualLED>())
            {
                if (led.LedID == deviceID)
                {
                    led.SetLEDColorClose();
                }
            }
        }

        public void SendLEDReset()
        {
            foreach (VirtualLED led in GetComponentsInChildren<VirtualLED>())
            {
                led.SetLEDColorReset();
            }
        }

        public void BattleBegin(int teamCount, int playerID)
        {
            TeamNum = teamCount;
            RoleID = playerID;
        }
    }
}
