/*
 * Splits one integer device code into three bit fields: bits 14–15 give Type, bits 8–13 give
 * DeviceID and bits 0–7 give MessageID.
 */
namespace BRIREREL
{
    public class BRIRERELDeviceException
    {
        public BRIRERELDeviceExceptionType Type
        {
            get;
            set;
        }

        public int DeviceID
        {
            get;
            set;
        }

        public int MessageID
        {
            get;
            set;
        }

        /// <summary>
        /// Bits above 15 are ignored; for example 0x4A05 yields Type 1, DeviceID 10 and MessageID
        /// 5.
        /// </summary>
        public BRIRERELDeviceException(int code)
        {
            Type = (BRIRERELDeviceExceptionType)((code >> 14) & 0x03);
            DeviceID = (code >> 8) & 0x3F;
            MessageID = code & 0xFF;
        }
    }
}
