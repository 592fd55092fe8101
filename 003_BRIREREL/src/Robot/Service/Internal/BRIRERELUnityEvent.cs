/*
 * Packs an event type and subtype into one 64-bit code, with the type in the high 32 bits and the
 * subtype in the low 32, and the ulong constructor splits a code back apart. For example, type 3
 * with subtype 5 gives 0x0000000300000005. Reset lets one instance be reused for several sends.
 */
namespace BRIREREL.Robot.Service.Internal
{
    public class BRIRERELUnityEvent 
    {
        public BRIRERELUnityEventType Type { get; private set; }
        public uint              SubType { get; private set; }
        public ulong             GetCode()
        {
            return (((ulong)Type) << 32) | SubType;
        }

        /// <summary>
        /// Defaults to SetValue with the Connection subtype.
        /// </summary>
        public BRIRERELUnityEvent()
        {
            this.Type = BRIRERELUnityEventType.SetValue;
            this.SubType = (uint)BRIRERELControlEventSubType.Connection;
        }

        /// <summary>
        /// Reverses GetCode: the high half becomes the type, and the mask keeps the low 32 bits as
        /// the subtype.
        /// </summary>
        public BRIRERELUnityEvent(ulong code)
        {
            this.Type = (BRIRERELUnityEventType)(code >> 32);
            this.SubType = (uint)(code & 0xffffffff);
        }

        public BRIRERELUnityEvent(BRIRERELUnityEventType type, uint subType)
        {
            this.Type    = type;
            this.SubType = subType;
        }

        public BRIRERELUnityEvent(BRIRERELUnityEventType type)
        {
            this.Type    = type;
            this.SubType = (uint)BRIRERELControlEventSubType.Connection;
        }

        public void Reset(BRIRERELUnityEventType type, uint subType)
        {
            this.Type    = type;
            this.SubType = subType;
        }

        public void ResetSubType(uint subType)
        {
            this.SubType = subType;
        }
    }
}
