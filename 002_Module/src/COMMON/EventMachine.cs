/*
 * Static wrapper that forwards registering, removing and sending enum-keyed events to one lazily
 * created instance.
 */
namespace COMMON
{
    using BRIREREL.Foundations;
    using System;

    public class EventMachine : BaseEventMachine
    {
        private static EventMachine gInstance;

        public static void Register(Enum key, BaseEventMachine.OnEvent function)
        {
            It.Add(key, function);
        }

        public static void SendEvent(Enum key, params object[] args)
        {
            It.Send(key, args);
        }

        /// <summary>
        /// The next access to It builds a fresh instance; handlers registered on the dropped one
        /// are not moved across.
        /// </summary>
        public static void SetNull()
        {
            gInstance = null;
        }

        public static void Unregister(Enum key, BaseEventMachine.OnEvent function)
        {
            It.Remove(key, function);
        }

        public static EventMachine It
        {
            get
            {
                if (gInstance == null)
                {
                    gInstance = new EventMachine();
                }
                return gInstance;
            }
        }
    }
}
