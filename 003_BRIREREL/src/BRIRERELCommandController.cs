using System;
using System.Collections.Generic;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service.Internal;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    /// <summary>
    /// Gets, sets, listens to and acts on robot keys through the bridge. A key's wire code is the event's
    /// sub-type; each request carries a tag that its reply echoes, and a listened key's values come back with
    /// the tag it was first listened with. Replies and values reach the callbacks on the main thread.
    /// </summary>
    public class BRIRERELCommandController : IEventHandler
    {
        private static readonly BRIRERELCommandController mInstance = new BRIRERELCommandController();

        private readonly object mLock = new object();
        /// <summary>
        /// Tag 0 asks for no reply, so tags start at 1.
        /// </summary>
        private ulong mLastTag;
        private readonly Dictionary<ulong, Action<BRIRERELResult>> mRequests = new Dictionary<ulong, Action<BRIRERELResult>>();
        /// <summary>
        /// The last value the robot pushed for each listened key, for listeners added later.
        /// </summary>
        private readonly Dictionary<BRIRERELKeys, string> mPushedValues = new Dictionary<BRIRERELKeys, string>();
        /// <summary>
        /// The robot keeps pushing a key once it is listened to, so each key is started once and its tag kept.
        /// </summary>
        private readonly Dictionary<BRIRERELKeys, ulong> mListenTags = new Dictionary<BRIRERELKeys, ulong>();
        private readonly Dictionary<ulong, BRIRERELKeys> mListenKeys = new Dictionary<ulong, BRIRERELKeys>();
        private readonly List<KeyListener> mListeners = new List<KeyListener>();

        public static BRIRERELCommandController Instance()
        {
            return mInstance;
        }

        public void Init()
        {
            BRIRERELUnityBridge bridge = BRIRERELUnityBridge.Instance();
            bridge.RegisterEventHandler(this, BRIRERELUnityEventType.SetValue);
            bridge.RegisterEventHandler(this, BRIRERELUnityEventType.GetValue);
            bridge.RegisterEventHandler(this, BRIRERELUnityEventType.PerformAction);
            bridge.RegisterEventHandler(this, BRIRERELUnityEventType.StartListening);
        }

        public void UnInit()
        {
            BRIRERELUnityBridge.Instance().UnregisterEventHandler(this);
            lock (mLock)
            {
                mRequests.Clear();
                mPushedValues.Clear();
                mListenTags.Clear();
                mListenKeys.Clear();
                mListeners.Clear();
            }
        }

        public void GetValueForKey(BRIRERELKeys key, Action<BRIRERELResult> callback)
        {
            SendRequest(BRIRERELUnityEventType.GetValue, key, null, callback);
        }

        /// <summary>
        /// The value the link holds for the key now, read without waiting for the robot.
        /// </summary>
        public BRIRERELResult GetAvailableValueForKey(BRIRERELKeys key)
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.GetValue, BRIRERELKeyHelper.GetKeyValueByKey(key));
            return new BRIRERELResult(BRIRERELUnityBridge.Instance().GetStringValueWithEvent(e));
        }

        public void SetValueForKey(BRIRERELKeys key, BRIRERELParamValue value, Action<BRIRERELResult> callback = null)
        {
            SendRequest(BRIRERELUnityEventType.SetValue, key, value, callback);
        }

        public void SetValueForKey(BRIRERELKeys key, long value, Action<BRIRERELResult> callback = null)
        {
            SendRequest(BRIRERELUnityEventType.SetValue, key, value, callback);
        }

        public void performAction(BRIRERELKeys key, Action<BRIRERELResult> callback = null)
        {
            SendRequest(BRIRERELUnityEventType.PerformAction, key, null, callback);
        }

        public void performAction(BRIRERELKeys key, BRIRERELParamValue value, Action<BRIRERELResult> callback = null)
        {
            SendRequest(BRIRERELUnityEventType.PerformAction, key, value, callback);
        }

        public void performAction(BRIRERELKeys key, long value, Action<BRIRERELResult> callback = null)
        {
            SendRequest(BRIRERELUnityEventType.PerformAction, key, value, callback);
        }

        /// <summary>
        /// Sends a value as one number and asks for no reply (for values sent many times a second).
        /// </summary>
        public void directSendValue(BRIRERELKeys key, ulong value)
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.SetValue, BRIRERELKeyHelper.GetKeyValueByKey(key));
            BRIRERELUnityBridge.Instance().SendEvent(e, value, 0);
        }

        /// <summary>
        /// Calls the callback with the key's value as soon as the robot has reported one, and with every later one. With isIgnoreRepeat a value
        /// equal to the one this listener last got is skipped.
        /// </summary>
        public void StartListeningOnKey(BRIRERELKeys key, object listener, Action<BRIRERELResult> callback, bool isIgnoreRepeat = false)
        {
            KeyListener entry = new KeyListener(key, listener, callback, isIgnoreRepeat);
            ulong tag;
            string pushed;
            lock (mLock)
            {
                mListeners.Add(entry);
                if (mListenTags.ContainsKey(key))
                {
                    // Already pushed to the others: this listener gets the last value the robot pushed, if any.
                    if (mPushedValues.TryGetValue(key, out pushed))
                    {
                        BRIRERELResult result = new BRIRERELResult(pushed);
                        MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() => Notify(entry, result, ValueText(pushed)));
                    }
                    return;
                }
                tag = NextTag();
                mListenTags[key] = tag;
                mListenKeys[tag] = key;
            }
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(BRIRERELUnityEventType.StartListening, BRIRERELKeyHelper.GetKeyValueByKey(key));
            BRIRERELUnityBridge.Instance().SendEvent(e, IntPtr.Zero, tag);
        }

        public void StopListening(object listener)
        {
            lock (mLock)
            {
                mListeners.RemoveAll((entry) => entry.Owner == listener);
            }
        }

        public void StopListening(BRIRERELKeys key, object listener)
        {
            lock (mLock)
            {
                mListeners.RemoveAll((entry) => entry.Key == key && entry.Owner == listener);
            }
        }

        /// <summary>
        /// Runs on the thread the bridge calls back on; the reply text is read here and the callbacks are
        /// queued for the main thread.
        /// </summary>
        public void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, int length, ulong tag)
        {
            string json = BRIRERELTextCoding.StringFromPtr(ptr);
            Action<BRIRERELResult> request = null;
            List<KeyListener> listeners = null;
            lock (mLock)
            {
                BRIRERELKeys key;
                if (mRequests.TryGetValue(tag, out request))
                {
                    mRequests.Remove(tag);
                }
                else if (e.Type == BRIRERELUnityEventType.StartListening && mListenKeys.TryGetValue(tag, out key))
                {
                    mPushedValues[key] = json;
                    listeners = mListeners.FindAll((entry) => entry.Key == key);
                }
            }
            if (request == null && (listeners == null || listeners.Count == 0))
            {
                return;
            }
            BRIRERELResult result = new BRIRERELResult(json);
            string valueText = ValueText(json);
            MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(() =>
            {
                if (request != null)
                {
                    request(result);
                    return;
                }
                foreach (KeyListener listener in listeners)
                {
                    Notify(listener, result, valueText);
                }
            });
        }

        private void SendRequest(BRIRERELUnityEventType type, BRIRERELKeys key, BRIRERELParamValue value, Action<BRIRERELResult> callback)
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(type, BRIRERELKeyHelper.GetKeyValueByKey(key));
            ulong tag = AddRequest(callback);
            BRIRERELUnityBridge bridge = BRIRERELUnityBridge.Instance();
            if (value == null)
            {
                bridge.SendEvent(e, IntPtr.Zero, tag);
            }
            else if (value.EncodeType == BRIRERELParamValueType.Number)
            {
                bridge.SendEvent(e, value.EncodeNumber(), tag);
            }
            else if (value.EncodeType == BRIRERELParamValueType.String)
            {
                bridge.SendEvent(e, value.Encode(), tag);
            }
            else
            {
                bridge.SendEvent(e, value.EncodeStruct(), tag);
            }
        }

        private void SendRequest(BRIRERELUnityEventType type, BRIRERELKeys key, long value, Action<BRIRERELResult> callback)
        {
            BRIRERELUnityEvent e = new BRIRERELUnityEvent(type, BRIRERELKeyHelper.GetKeyValueByKey(key));
            BRIRERELUnityBridge.Instance().SendEvent(e, (ulong)value, AddRequest(callback));
        }

        private ulong AddRequest(Action<BRIRERELResult> callback)
        {
            if (callback == null)
            {
                return 0;
            }
            lock (mLock)
            {
                ulong tag = NextTag();
                mRequests[tag] = callback;
                return tag;
            }
        }

        private ulong NextTag()
        {
            mLastTag++;
            return mLastTag;
        }

        /// <summary>
        /// Skips a listener stopped since the value came, and a repeated value when the listener ignores
        /// repeats (valueText null: always delivered).
        /// </summary>
        private void Notify(KeyListener listener, BRIRERELResult result, string valueText)
        {
            lock (mLock)
            {
                if (!mListeners.Contains(listener))
                {
                    return;
                }
                if (listener.IgnoreRepeat && valueText != null && valueText == listener.LastValueText)
                {
                    return;
                }
                listener.LastValueText = valueText;
            }
            listener.Callback(result);
        }

        /// <summary>
        /// The reply's error code and value as sent, to tell a repeated value; null when the reply cannot be read.
        /// </summary>
        private static string ValueText(string json)
        {
            try
            {
                JToken reply = JToken.Parse(json);
                return reply["Error"] + "|" + reply["Value"];
            }
            catch (Exception)
            {
                return null;
            }
        }

        private class KeyListener
        {
            public BRIRERELKeys Key { get; private set; }
            public object Owner { get; private set; }
            public Action<BRIRERELResult> Callback { get; private set; }
            public bool IgnoreRepeat { get; private set; }
            public string LastValueText { get; set; }

            public KeyListener(BRIRERELKeys key, object owner, Action<BRIRERELResult> callback, bool ignoreRepeat)
            {
                Key = key;
                Owner = owner;
                Callback = callback;
                IgnoreRepeat = ignoreRepeat;
            }
        }
    }
}
