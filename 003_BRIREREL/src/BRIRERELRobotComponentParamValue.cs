/*
 * Defines the payload classes that carry robot sensor and vision readings as parameter values,
 * with every data member marked for Newtonsoft.Json serialization. Most of them derive from
 * BRIRERELParamValue. The laser position class overrides Decode to unpack two coordinates from one
 * integer string. The two status classes hold lists of detection rectangles: one list packs its ID
 * and distance into a single int, the other spreads each value into its own field. Each class with
 * a list creates it in its constructor, so a new object starts with an empty list rather than
 * null.
 */
namespace BRIREREL
{
    using BRIREREL.Foundations;
    using System.Collections.Generic;

    /// <summary>
    /// One distance reading tagged with the sensor it came from; instances are gathered in
    /// DJITOFDistanceParamValue.DistanceDatas.
    /// </summary>
    public class DJITOFSubscribeData
    {
        [Newtonsoft.Json.JsonProperty]
        public int TOFID;

        [Newtonsoft.Json.JsonProperty]
        public int Distance;
    }

    /// <summary>
    /// Carries several sensor readings in one value, one list entry per reading.
    /// </summary>
    public class DJITOFDistanceParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public List<DJITOFSubscribeData> DistanceDatas;

        public DJITOFDistanceParamValue()
        {
            // Starting with an empty list lets callers add or enumerate readings without a null
            // check, unless the field is later reassigned.
            DistanceDatas = new List<DJITOFSubscribeData>();
        }
    }

    public class BRIRERELDetectionEnableParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public BRIRERELDetectionType type
        {
            get;
            set;
        }

        public BRIRERELDetectionEnableParamValue()
        {
        }

        public void OpneDeetection(BRIRERELDetectionType target)
        {

        }

        public void CloseDetection(BRIRERELDetectionType target)
        {

        }
    }

    /// <summary>
    /// Position held as two floats that Decode fills from a single packed integer.
    /// </summary>
    public class BRIRERELLaserPositionParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public float X
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Y
        {
            get;
            set;
        }

        public BRIRERELLaserPositionParamValue()
        {
        }

        /// <summary>
        /// Parses strValue as a decimal integer and splits it into two 32-bit halves, each scaled
        /// by 1e-7. For example, 42949672965000000 is (10000000 &lt;&lt; 32) + 5000000, so X
        /// becomes 1.0 and Y becomes 0.5.
        /// </summary>
        public override bool Decode(string strValue)
        {
            // Using the C#'s HEX to FLOAT convertor is inefficient, so use int64 to float convert here
            long value = 0;
            if (long.TryParse(strValue, out value))
            {
                // Masking keeps the low half as a non-negative value from 0 to 4294967295, so Y is
                // never negative and is at most about 429.5.
                Y = (float)((value & 0xffffffff) * 0.0000001);
                // The right shift on a long carries the sign, so a negative input gives a negative
                // X.
                X = (float)((value >> 32) * 0.0000001);
                return true;
            }
            // On a parse failure X and Y keep their earlier values and the caller learns of it
            // only through the false result.
            return false;
        }
    }

    public class BRIRERELTrackingRectParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public float X
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Y
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Width
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Height
        {
            get;
            set;
        }

        public BRIRERELTrackingRectParamValue()
        {
        }
    }

    public class BRIRERELVisionDebugRectParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public float X
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Y
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Width
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Height
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public byte R
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public byte G
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public byte B
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public byte A
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public BRIRERELVisionDebugRectType RectType
        {
            get;
            set;
        }

        public BRIRERELVisionDebugRectParamValue()
        {
        }
    }

    public class BRIRERELVisionMarkerInfoParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public int Color
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Id
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float BoxX
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float BoxY
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float BoxWidth
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float BoxHeight
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudeX
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudeY
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudeZ
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudePitch
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudeRoll
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float AttitudeYaw
        {
            get;
            set;
        }

        private BRIRERELVisionMarkerInfoParamValue()
        {
        }
    }

    /// <summary>
    /// Detection rectangle whose Info field packs two 16-bit values, read back through GetID and
    /// GetDistance.
    /// </summary>
    public class BRIRERELVisionRect
    {
        [Newtonsoft.Json.JsonProperty]
        public float X
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Y
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Width
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public float Height
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Info
        {
            get;
            set;
        }

        public BRIRERELVisionRect()
        {
        }

        public int GetID()
        {
            // Keeps bits 0 to 15. For example, Info 0x00050003 gives ID 3.
            return Info & 0xFFFF;
        }

        public int GetDistance()
        {
            // Takes bits 16 to 31. The mask removes the sign bits that a right shift of a negative
            // int would copy in, so the result is always 0 to 65535. For example, Info 0x00050003
            // gives distance 5.
            return (Info >> 16) & 0xFFFF;
        }
    }

    /// <summary>
    /// Reports the vision state, an exception code and the rectangles found, in the packed
    /// BRIRERELVisionRect form.
    /// </summary>
    public class BRIRERELVisionRunningStatusParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public BRIRERELVisionRunningStatus Status
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int ExceptionCode
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public List<BRIRERELVisionRect> Rects
        {
            get;
            set;
        }

        public BRIRERELVisionRunningStatusParamValue()
        {
            // Starts empty so the status can be read before any rectangle is added.
            Rects = new List<BRIRERELVisionRect>();
        }
    }

    /// <summary>
    /// Unlike BRIRERELVisionRect, every field here is a plain integer with no bit packing.
    /// </summary>
    public class BRIRERELVisionRectAdvanced
    {
        public enum BRIRERELVisionMarkerDetectedColor
        {
            Red,
            Blue,
            Green
        }

        [Newtonsoft.Json.JsonProperty]
        public int RectX
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int RectY
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int RectW
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int RectH
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int ID
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Color
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Distance
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Pitch
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Yaw
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Roll
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int MarkerX
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int MarkerY
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int MarkerZ
        {
            get;
            set;
        }

        public BRIRERELVisionRectAdvanced()
        {
        }
    }

    /// <summary>
    /// Carries the same state and code as the running-status value, but its rectangles use the
    /// unpacked BRIRERELVisionRectAdvanced layout.
    /// </summary>
    public class BRIRERELVisionAdvanceStatusParamValue : BRIRERELParamValue
    {
        [Newtonsoft.Json.JsonProperty]
        public BRIRERELVisionRunningStatus Status
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public int ExceptionCode
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty]
        public List<BRIRERELVisionRectAdvanced> Rects
        {
            get;
            set;
        }

        public BRIRERELVisionAdvanceStatusParamValue()
        {
            // Starts empty so the status can be read without a null check.
            Rects = new List<BRIRERELVisionRectAdvanced>();
        }
    }
}
