/*
 * Singleton wrapper over a native library called through P/Invoke. Init registers one static
 * callback for every event type, and native calls reach OnRecvEventCallback through the static
 * holder class. That method dispatches by event type, under a lock, to handlers kept by
 * RegisterEventHandler. Outgoing events are 64-bit codes sent with a pointer, number or string
 * payload, and synchronous reads use an unmanaged 2048-byte buffer the native side fills. Init
 * must run before handlers are registered, since the handler dictionary is created there.
 */
using BRIREREL.Foundations;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;

namespace BRIREREL.Robot.Service.Internal
{
    public class BRIRERELUnityBridge
    {
        /// <summary>
        /// Returns the instance created when the type is first used; it does not call Init.
        /// </summary>
        public static BRIRERELUnityBridge Instance()
        {
            return mInstance;
        }

        #region init
        /// <summary>
        /// Subscribing to the holder comes first, so callbacks fired while the native bridge
        /// initializes are not dropped by the holder's null check; the value buffer and handler
        /// dictionary are also ready before native calls begin.
        /// </summary>
        public void Init()
        {
            UnityBridgeCallbackHolder.Callback += OnRecvEventCallback;
            mGetAvailableValuePtr = Marshal.AllocHGlobal(MAX_AVAILABLE_VALUE_LENGTH);
            m_EventHandlers = new Dictionary<BRIRERELUnityEventType, List<IEventHandler>>();
            CreateUnityBridge("Robomaster", false, null);
            RegisterCallbacks();
            UnityBridgeInitialize();
            UnityEngine.Debug.Log("Unity Bridge Initialized...");
        }
        /// <summary>
        /// Undoes Init in reverse: detaches the managed callback, clears native callbacks, then
        /// shuts down and destroys the bridge.
        /// </summary>
        public void UnInit()
        {
            UnityBridgeCallbackHolder.Callback -= OnRecvEventCallback;
            UnregisterCallback();
            UnityBridgeUninitialze();
            DestroyUnityBridge();
            UnityEngine.Debug.Log("Unity Bridge Uninitialized ...");
        }
        #endregion

        #region register
        /// <summary>
        /// A handler added twice for one type is kept once; the list for a type is created on first
        /// registration.
        /// </summary>
        public void RegisterEventHandler(IEventHandler handler, BRIRERELUnityEventType type)
        {
            lock(m_EventHandlers)
            {
                List<IEventHandler> handlers = null;
                if (m_EventHandlers.ContainsKey(type))
                {
                    handlers = m_EventHandlers[type];
                }
                else
                {
                    handlers = new List<IEventHandler>();
                }
                if (!handlers.Contains(handler))
                {
                    handlers.Add(handler);
                }
                m_EventHandlers[type] = handlers;
            }

        }

        /// <summary>
        /// Removes the handler from every type's list; emptied lists stay in the dictionary.
        /// </summary>
        public void UnregisterEventHandler(IEventHandler handler)
        {
            lock(m_EventHandlers)
            {
                foreach (var type_handlers in m_EventHandlers)
                {
                    var handlers = type_handlers.Value;
                    if (handlers.Contains(handler))
                    {
                        handlers.Remove(handler);
                    }
                }
            }
        }
        #endregion


        #region Call back
        /// <summary>
        /// Runs on whichever thread the native side calls from, holding the lock while handlers
        /// run; a handler must not register or unregister under the same type from inside its
        /// callback, since that list is being enumerated.
        /// </summary>
        private void OnRecvEventCallback(ulong e, IntPtr ptr, int length, ulong tag)
        {
            lock(m_EventHandlers)
            {
                BRIRERELUnityEvent evt = new BRIRERELUnityEvent(e);
                // The log text is copied from the pointer now, and only the Debuger call is
                // deferred to the main thread.
                if (evt.Type == BRIRERELUnityEventType.PrintLog)
                {
                    string log = BRIRERELTextCoding.StringFromPtr(ptr);
                    MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() => {
                        Debuger.Log("log_ver1.0", "[RDK]" + log);
                    });
                    return;
                }
                if (m_EventHandlers.ContainsKey(evt.Type))
                {
                    var handlers = m_EventHandlers[evt.Type];
                    foreach (var h in handlers)
                    {
                        h.OnEventCallback(evt, ptr, length, tag);
                    }
                }
                else
                {
                    // Missing handlers are reported only for these four types; events of other
                    // types with no handler are dropped silently.
                    if (evt.Type == BRIRERELUnityEventType.StartListening || evt.Type == BRIRERELUnityEventType.GetValue || evt.Type == BRIRERELUnityEventType.Unknow || evt.Type == BRIRERELUnityEventType.PerformAction)
                    {
                        UnityEngine.Debug.LogError("UnityBridge Error: Can't find event callback: Type: " + evt.Type + "   SubType: " + evt.SubType);
                    }
                }
            }
        }

        public IntPtr GetRenderEventFun()
        {
            return GetRenderEventFunc();
        }

        #endregion

        #region CallBack Set

        /// <summary>
        /// Registers the same static delegate for each event type with the TypeAll subtype, reusing
        /// one event object to build each code.
        /// </summary>
        private void RegisterCallbacks()
        {
            BRIRERELUnityEvent evt = new BRIRERELUnityEvent();
            foreach(var t_str in Enum.GetNames(typeof(BRIRERELUnityEventType)))
            {
                BRIRERELUnityEventType t = (BRIRERELUnityEventType)Enum.Parse(typeof(BRIRERELUnityEventType), t_str);
                evt.Reset(t, (uint)BRIRERELControlEventSubType.TypeAll);
                UnitySetEventCallback(evt.GetCode(), mUnityEventCallback);
            }
        }

        /// <summary>
        /// Passing null clears the native callback for each code that RegisterCallbacks set.
        /// </summary>
        private void UnregisterCallback()
        {
            BRIRERELUnityEvent evt = new BRIRERELUnityEvent();
            foreach (var t_str in Enum.GetNames(typeof(BRIRERELUnityEventType)))
            {
                BRIRERELUnityEventType t = (BRIRERELUnityEventType)Enum.Parse(typeof(BRIRERELUnityEventType), t_str);
                evt.Reset(t, (uint)BRIRERELControlEventSubType.TypeAll);
                UnitySetEventCallback(evt.GetCode(), null);
            }
        }

        #endregion

        #region  send event
        public void SendEvent(BRIRERELUnityEvent e, IntPtr data, ulong tag)
        {
            UnitySendEvent(e.GetCode(), data, tag);
        }

        public void SendEvent(BRIRERELUnityEvent e, IntPtr data)
        {
            UnitySendEvent(e.GetCode(), data, 0);
        }

        public void SendEvent(BRIRERELUnityEvent e)
        {

            UnitySendEvent(e.GetCode(), IntPtr.Zero, 0);
        }

        /// <summary>
        /// Number payload, for example the port value sent by the connection controller.
        /// </summary>
        public void SendEvent(BRIRERELUnityEvent e, ulong data, ulong tag)
        {
            UnitySendEventWithNumber(e.GetCode(), data, tag);
        }

        public void SendEvent(BRIRERELUnityEvent e, string data, ulong tag = 0)
        {
            UnitySendEventWithString(e.GetCode(), data, tag);
        }

        /// <summary>
        /// A two-argument string call binds here rather than to the overload with the optional tag;
        /// both send tag 0.
        /// </summary>
        public void SendEvent(BRIRERELUnityEvent e, string data)
        {
            UnitySendEventWithString(e.GetCode(), data, 0);
        }

        #endregion

        #region request sync value

        /// <summary>
        /// The native side writes into the shared buffer during the send. Calls to this and
        /// GetIntValueWithEvent must not overlap, because both use that one buffer with no lock.
        /// </summary>
        public string GetStringValueWithEvent(BRIRERELUnityEvent e)
        {
            UnitySendEvent(e.GetCode(), mGetAvailableValuePtr, 0);
            return BRIRERELTextCoding.StringFromPtr(mGetAvailableValuePtr);
        }
        
        /// <summary>
        /// Reads only the first four bytes of the shared buffer.
        /// </summary>
        public int GetIntValueWithEvent(BRIRERELUnityEvent e)
        {
            UnitySendEvent(e.GetCode(), mGetAvailableValuePtr, 0);
            return Marshal.ReadInt32(mGetAvailableValuePtr);
        }

        #endregion

        #region others

        public static string GetSecurityKeyByKeyChainIndex(int index)
        {
            return BRIRERELTextCoding.StringFromPtr(UnityGetSecurityKeyByKeyChainIndex(index));
        }

        #endregion

        #region  callback
        /// <summary>
        /// The AOT runtime needs a static method marked with this attribute before it can be passed
        /// to native code, so instance routing goes through UnityBridgeCallbackHolder.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEventCallbackFunc))]
        private static void UnityEventCallback(ulong e, IntPtr ptr, int length, ulong tag)
        {
            UnityBridgeCallbackHolder.OnEventCallback(e, ptr, length, tag);
        }

        /// <summary>
        /// Bridges the static native entry point to the instance handler; a callback arriving with
        /// no subscriber is ignored.
        /// </summary>
        private static class UnityBridgeCallbackHolder
        {
            public static event UnityEventCallbackFunc Callback;
            public static void OnEventCallback(ulong e, IntPtr ptr, int length, ulong tag)
            {
                if(Callback != null)
                {
                    Callback(e, ptr, length, tag);
                }
            }
        }
        #endregion

        #region interface
        /// <summary>
        /// Its signature must match the native callback type exactly, since the library calls it
        /// through a raw function pointer.
        /// </summary>
        private delegate void UnityEventCallbackFunc(ulong e, IntPtr data, int length, ulong tag);
        [DllImport(UnityBridgeLibName)]
        private static extern void CreateUnityBridge(string name, bool debugable, string logpath);
        [DllImport(UnityBridgeLibName)]
        private static extern void DestroyUnityBridge();
        [DllImport(UnityBridgeLibName)]
        private static extern bool UnityBridgeInitialize();
        [DllImport(UnityBridgeLibName)]
        private static extern void UnityBridgeUninitialze();
        [DllImport(UnityBridgeLibName)]
        private static extern void UnitySetEventCallback(ulong e, UnityEventCallbackFunc callback);
        [DllImport(UnityBridgeLibName)]
        private static extern void UnitySendEvent(ulong e, IntPtr info, ulong tag);
        [DllImport(UnityBridgeLibName)]
        private static extern void UnitySendEventWithString(ulong e, string info, ulong tag);
        [DllImport(UnityBridgeLibName)]
        private static extern void UnitySendEventWithNumber(ulong e, ulong info, ulong tag);
        [DllImport(UnityBridgeLibName)]
        private static extern IntPtr UnityGetSecurityKeyByKeyChainIndex(int index);
        [DllImport(UnityBridgeLibName)]
        private static extern IntPtr GetRenderEventFunc();
        #endregion

        #region member
        private IntPtr mGetAvailableValuePtr = IntPtr.Zero;
        private static BRIRERELUnityBridge mInstance = new BRIRERELUnityBridge();
        /// <summary>
        /// Kept in a static field so the delegate handed to native code is not garbage-collected
        /// while the library still holds it.
        /// </summary>
        private static readonly UnityEventCallbackFunc mUnityEventCallback = UnityEventCallback;
        private const string UnityBridgeLibName = "unitybridge";

        /// <summary>
        /// Size in bytes of the unmanaged buffer behind the synchronous value reads.
        /// </summary>
        private const int MAX_AVAILABLE_VALUE_LENGTH = 2048;
        private Dictionary<BRIRERELUnityEventType, List<IEventHandler>> m_EventHandlers;
        #endregion
    }
}
