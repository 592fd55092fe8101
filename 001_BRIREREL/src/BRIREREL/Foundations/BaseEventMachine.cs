/*
 * Keeps one multicast delegate per enum key, combining and splitting handlers as they are added
 * and removed, and invokes the whole chain on Send.
 */
using System;
using System.Collections.Generic;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Handlers registered per enum key; Send calls every handler of that key with the arguments.
    /// </summary>
    public class BaseEventMachine
    {
        public delegate void OnEvent(params object[] args);

        private readonly Dictionary<Enum, OnEvent> mHandlers = new Dictionary<Enum, OnEvent>();

        public void Add(Enum key, OnEvent function)
        {
            OnEvent handlers;
            if (mHandlers.TryGetValue(key, out handlers))
            {
                // Adding the same function twice makes it run twice on each Send.
                mHandlers[key] = handlers + function;
            }
            else
            {
                mHandlers[key] = function;
            }
        }

        public void Remove(Enum key, OnEvent function)
        {
            OnEvent handlers;
            if (mHandlers.TryGetValue(key, out handlers))
            {
                // Delegate removal drops the last matching entry; a function that was never
                // registered leaves the chain unchanged.
                handlers -= function;
                if (handlers == null)
                {
                    // The key is removed once no handler is left, so the dictionary holds only
                    // keys that have handlers.
                    mHandlers.Remove(key);
                }
                else
                {
                    mHandlers[key] = handlers;
                }
            }
        }

        public void Send(Enum key, params object[] args)
        {
            OnEvent handlers;
            if (mHandlers.TryGetValue(key, out handlers) && handlers != null)
            {
                handlers(args);
            }
        }
    }
}
