/*
 * Sends firmware-upgrade commands to the native bridge and routes its replies to single,
 * caller-registered callbacks. The constructor registers the instance for FirmwareUpgrade events,
 * and the Send and Ack methods post events that carry a path or a number. OnEventCallback reads
 * each payload on the thread that delivers it, as a UTF-8 string or a 32-bit int. It then queues
 * the callback on the main thread, so the queued delegate captures a managed value rather than the
 * native pointer. mHadReceiveUpgradeResult lets the end-status callback fire only once per start
 * or ack. mGamePadIsUpgrading and a 60-second clock report -1 if no gamepad end status arrives.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using BRIREREL.Robot.Service.Internal;
using BRIREREL.Foundations;
using UnityEngine;

namespace BRIREREL.Robot.Advance
{
	public class BRIRERELFirmwareUpgradeController: IEventHandler
	{

		/// <summary>
		/// Each slot holds one delegate. Add replaces any previous delegate instead of chaining it,
		/// and Remove sets the slot to null. Once a slot is null, matching events are still logged
		/// but reach no one.
		/// </summary>
		private Action<string> mCfgCallback;
		private Action<int> mCfgStatusCallback;
		private Action<int> mTransformCallback;
		private Action<int> mTransformStatusCallback;
		private Action<int> mUpgradeProgressCallback;
		private Action<int> mUpgradeStatusCallback;
		private Action<int> mUpgradeRebootCallback;
		private Action mDeviceRequestUpgradeCallback;
		private Action<int> mGamePadUpgradeStatusCallback;
		private Action<int> mBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback;

		/// <summary>
		/// Set to true when an end status is first delivered. Later end statuses are ignored until
		/// SendStartFirmwarmUpgrade, DeviceRequestUpgradeAck or ResetReceiveUpgradeResult sets it
		/// back to false.
		/// </summary>
		public bool mHadReceiveUpgradeResult = false;
		/// <summary>
		/// Set to true by SendStartGamePadFirmwareUpgrade. Cleared by whichever comes first: the
		/// joystick end-status event or the timeout clock.
		/// </summary>
		public bool mGamePadIsUpgrading = false;

		public BRIRERELFirmwareUpgradeController()
		{

			// Each new instance registers itself as a FirmwareUpgrade handler at construction.
			BRIRERELUnityBridge.Instance().RegisterEventHandler (this, BRIRERELUnityEventType.FirmwareUpgrade);

		}

		public void AddFirmwareUpgradeCfgCallback(Action<string> action) {
			mCfgCallback = action;
		}

		public void RemoveFirmwareUpgradeCfgCallback() {
			mCfgCallback = null;
		}

		public void AddFirmwareUpgradeCfgStatusCallback(Action<int> action)
		{
			mCfgStatusCallback = action;
		}

		public void RemoveFirmwareUpgradeCfgStatusCallback() {
			mCfgStatusCallback = null;
		}

		public void AddFirmwareUpgradeTransforCallback(Action<int> action) {
			mTransformCallback = action;
		}

		public void RemoveFirmwareUpgradeTransforCallback() {
			mTransformCallback = null;
		}

		public void AddFirmwareUpgradeTransforStatusCallback(Action<int> action) {
			mTransformStatusCallback = action;
		} 

		public void RemoveFirmwareUpgradeTransforStatusCallback() {
			mTransformStatusCallback = null;
		}

		public void AddFirmwareUpgradeProgressCallback(Action<int> action) {
			mUpgradeProgressCallback = action;
		}

		public void RemoveFirmwareUpgradeProgressCallback() {
			mUpgradeProgressCallback = null;
		}

		public void AddFirmwareUpgradeStatusCallback(Action<int> action) {
			mUpgradeStatusCallback = action;
		}

		public void RemoveFirmwareUpgradeStatusCallback() {
			mUpgradeStatusCallback = null;
		}

		public void AddFirmwareUpgradeRebootCallback(Action<int> action) {
			mUpgradeRebootCallback = action;
		}

		public void RemoveFirmwareUpgradeRebootCallback() {
			mUpgradeRebootCallback = null;
		}

		public void AddFirmwareUpgradeDeviceRequestUpgradeCallback(Action action) {
			mDeviceRequestUpgradeCallback = action;
		}

		public void RemoveFirmwareUpgradeDeviceRequestUpgradeCallback() {
			mDeviceRequestUpgradeCallback = null;
		}

		public void AddGamePadFirmwareUpgradeStatusCallback(Action<int> action) {
			mGamePadUpgradeStatusCallback = action;
		}

		public void RemoveGamePadFirmwareUpgradeStatusCallback() {
			mGamePadUpgradeStatusCallback = null;
		}

		public void AddBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback(Action<int> action) {
			mBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback = action;
		}

		public void RemoveBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback() {
			mBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback = null;
		}

		/// <summary>
		/// Re-arms one-shot delivery of the upgrade end status without sending anything to the
		/// device.
		/// </summary>
		public void ResetReceiveUpgradeResult() {
			mHadReceiveUpgradeResult = false;
		}

		/// <summary>
		/// Sends the start subtype with the firmware path. It then clears the result flag, so the
		/// next end status reaches mUpgradeStatusCallback.
		/// </summary>
		public void SendStartFirmwarmUpgrade(string path)
		{
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.FirmwareUpgrade, (uint)BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeStart);
			BRIRERELUnityBridge.Instance ().SendEvent (e, path, 0);
			mHadReceiveUpgradeResult = false;
		}

		/// <summary>
		/// Sends the answer to a device-initiated upgrade request, with pAgree widened to ulong as
		/// the payload. It also clears the result flag, so the resulting end status is delivered.
		/// </summary>
		public void DeviceRequestUpgradeAck (int pAgree)
		{
			Debuger.Log ("log_ver1.0", "是否同意不一致升级:" + pAgree);
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.FirmwareUpgrade, (uint)BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeDeviceRequestUpgradeAck);
			BRIRERELUnityBridge.Instance ().SendEvent (e, (ulong)pAgree, 0);
			mHadReceiveUpgradeResult = false;
		}

		/// <summary>
		/// Marks the gamepad upgrade as running before sending the joystick-upgrade start event
		/// with the firmware path.
		/// </summary>
		public void SendStartGamePadFirmwareUpgrade(string path){
			mGamePadIsUpgrading = true;
			Debuger.Log ("log_ver1.0","SendStartGamePadFirmwareUpgrade:"+path);
			BRIRERELUnityEvent e = new BRIRERELUnityEvent (BRIRERELUnityEventType.FirmwareUpgrade, (uint)BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeStartJoyStickUpgrade);
			BRIRERELUnityBridge.Instance ().SendEvent (e, path, 0);

			// After 60 seconds this clock reports -1 through the gamepad status callback, but only
			// if the flag is still set. The joystick end-status case destroys the clock by this
			// same name, so the two strings must match.
			Singleton<ClockMachine>.Instance.CreateClock ("GamePadUpgradeTimeOut", 60f, () => {
				if(mGamePadIsUpgrading)
				{
					mGamePadIsUpgrading = false;
					if(mGamePadUpgradeStatusCallback!=null)
					{
						mGamePadUpgradeStatusCallback(-1);
					}

				}
			});
		}  

		/// <summary>
		/// Only FirmwareUpgrade events are handled. Subtypes without a case below are ignored.
		/// </summary>
		public void OnEventCallback(BRIRERELUnityEvent e, IntPtr data, int length, ulong tag) {
			if (e.Type == BRIRERELUnityEventType.FirmwareUpgrade) {
				BRIRERELFirmwareUpgradeSubTypes subType = (BRIRERELFirmwareUpgradeSubTypes)(int)e.SubType;
				switch (subType) {
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeFirmwareCfgString:
					{
						// Copies length bytes out of native memory now, because the decoded string
						// is used later on the main thread.
						var bytes = data.GetNativeArray<byte>(length);
						var str = Encoding.UTF8.GetString(bytes);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "收到cfg:" + str);
							if (mCfgCallback != null)
							{
								mCfgCallback (str);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeTransferFirmwareStatus:
					{
						// Reads the first 4 bytes as an int, so data must point to at least 4
						// readable bytes. The same rule applies in the cases below.
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeTransferFirmwareStatus:" + val);
							if (mTransformCallback != null)
							{
								mTransformCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeUpgradeSatus:
					{
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeUpgradeSatus:" + val);
							if (mUpgradeProgressCallback != null)
							{
								mUpgradeProgressCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeEndStatus:
					{
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeEndStatus:" + val);
							// If no status callback is registered, the flag stays false. A later
							// end status can then still be delivered once a callback is added.
							if (mUpgradeStatusCallback != null && !mHadReceiveUpgradeResult)
							{
								mHadReceiveUpgradeResult = true;
								mUpgradeStatusCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeGetCfgEndStatus:
					{
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeGetCfgEndStatus:" + val);
							if (mCfgStatusCallback != null)
							{
								mCfgStatusCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeTranserFirmwareEndStatus:
					{
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeTranserFirmwareEndStatus:" + val);
							if (mTransformStatusCallback != null)
							{
								mTransformStatusCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeReboot:
					{
						// The value is passed to the callback but is not included in the log line.
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeReboot:");
							if (mUpgradeRebootCallback != null)
							{
								mUpgradeRebootCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeDeviceRequestUpgrade:
					{
						// This subtype carries no payload, so data is never read.
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							if (mDeviceRequestUpgradeCallback != null)
							{
								mDeviceRequestUpgradeCallback.Invoke ();
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeGetFirmwareLogResult:
					{
						var val = Marshal.ReadInt32 (data);
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeGetFirmwareLogResult:");
							if (mBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback != null)
							{
								mBRIRERELFirmwareUpgradeGetFirmwareLogResultCallback (val);
							}
						});
					}
					break;
				case BRIRERELFirmwareUpgradeSubTypes.BRIRERELFirmwareUpgradeJoyStickUpgradeEndStatus:
					{
						var val = Marshal.ReadInt32 (data);
						// The flag is cleared and the clock destroyed on the delivering thread
						// before dispatch. A timeout that fires afterwards then finds the flag
						// false and reports nothing.
						mGamePadIsUpgrading = false;
						Singleton<ClockMachine>.Instance.DestroyClock("GamePadUpgradeTimeOut");
						MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread (delegate() {
							Debuger.Log ("log_ver1.0", "BRIRERELFirmwareUpgradeJoyStickUpgradeEndStatus:" + val);
							if (mGamePadUpgradeStatusCallback != null)
							{
								mGamePadUpgradeStatusCallback (val);
							}
						});
					}
					break;
				}
			}
		}
	}
}
