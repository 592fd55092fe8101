using System;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Arm stick frame, sent as one packed number: channels 1 to 4 take 11 bits each from bit 0,
    /// then the valid flags x, y, z, claw (bits 44 to 47) and the mode (bit 48).
    /// </summary>
    public class BRIRERELArmControlParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public bool Valid_x;
        [JsonProperty]
        public bool Valid_y;
        [JsonProperty]
        public bool Valid_z;
        [JsonProperty]
        public bool Valid_claw;
        [JsonProperty]
        public bool Mode;
        [JsonProperty]
        public int Channel1;
        [JsonProperty]
        public int Channel2;
        [JsonProperty]
        public int Channel3;
        [JsonProperty]
        public int Channel4;

        public BRIRERELArmControlParamValue()
        {
            this.EncodeType = BRIRERELParamValueType.Number;
        }

        public override UInt64 EncodeNumber()
        {
            UInt64 param = (UInt64)Channel1 & 0x7FF;
            param |= ((UInt64)Channel2 & 0x7FF) << 11;
            param |= ((UInt64)Channel3 & 0x7FF) << 22;
            param |= ((UInt64)Channel4 & 0x7FF) << 33;
            param |= (Valid_x ? 1UL : 0UL) << 44;
            param |= (Valid_y ? 1UL : 0UL) << 45;
            param |= (Valid_z ? 1UL : 0UL) << 46;
            param |= (Valid_claw ? 1UL : 0UL) << 47;
            param |= (Mode ? 1UL : 0UL) << 48;
            return param;
        }
    }
}
