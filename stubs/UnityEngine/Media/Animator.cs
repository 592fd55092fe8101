// Stand-in for Unity's UnityEngine.Animator (plays states of an animator controller; it keeps the state asked for on each layer and the parameters set, nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, string> mStates = new Dictionary<int, string>();
        private readonly Dictionary<string, int> mIntegers = new Dictionary<string, int>();

        // The clips' animation events, as a prefab's script list gives them: "State>Method;State>Method@seconds" (an event
        // at that time of the clip; without one, at its end).
        private string events = string.Empty;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        // Layer -1 means the base layer, as in Unity.
        public void Play(string stateName, int layer)
        {
            mStates[layer < 0 ? 0 : layer] = stateName;
            foreach (string entry in events.Split(';'))
            {
                int arrow = entry.IndexOf('>');
                if (arrow > 0 && entry.Substring(0, arrow) == stateName)
                {
                    string[] method = entry.Substring(arrow + 1).Split('@');
                    SendAtClipEnd(method[0], method.Length > 1 ? Time.time + float.Parse(method[1], System.Globalization.CultureInfo.InvariantCulture) : 0f);
                }
            }
        }

        // A clip takes no time here, so its events reach the object's scripts on the next frame, or once their time has come.
        private void SendAtClipEnd(string method, float time)
        {
            Action send = null;
            send = () =>
            {
                if (Time.time < time)
                {
                    return;
                }
                Engine.FrameUpdated -= send;
                if (this != null)
                {
                    foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
                    {
                        ScriptMessages.Send(script, method);
                    }
                }
            };
            Engine.FrameUpdated += send;
        }

        public void SetInteger(string name, int value)
        {
            mIntegers[name] = value;
        }
    }
}
