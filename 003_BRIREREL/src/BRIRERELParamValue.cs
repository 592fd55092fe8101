/*
 * Base class for parameter values. It stores a string and, on every assignment, parses it into
 * cached bool, long and float views. Because serialization is opt-in, Encode writes only the
 * [JsonProperty] members that subclasses add, while Decode reads a {"value": ...} wrapper back
 * into the string. A subclass that overrides EncodeNumber sets EncodeType to Number.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    /// <summary>
    /// Value支持的类型
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BRIRERELParamValue
    {
       
        /// <summary>
        /// Not a JSON property, so it never appears in Encode's output.
        /// </summary>
        public BRIRERELParamValueType EncodeType { get; set; }
        /// <summary>
        /// 值的字符串形式
        /// </summary>
        private string mStringValue = "";
        public string Value{
            get{
                return mStringValue;
            }
            set
            {
                mStringValue = value;
                // Parse runs on every assignment, so the typed getters match the current string.
                Parse();
            }
        }
        private bool mBoolValue;

        public bool BoolValue
        {
            get
            {
                return mBoolValue;
            }
        }

        private long mLongValue;

        public int IntValue
        {
            get
            {
                // Keeps only the low 32 bits; for example 4294967297 reads as 1.
                return (int)mLongValue;
            }
        }

        public long LongValue
        {
            get
            {
                return mLongValue;
            }
        }

        private float mFloatValue;

        public float FloatValue
        {
            get
            {
                return mFloatValue;
            }
        }

        public double DoubleValue
        {
            get
            {
                // Widened from the stored float, so it has only single precision; for example
                // "0.1" reads as about 0.100000001490116.
                return mFloatValue;
            }
        }

        public string StringValue
        {
            get
            {
                return this.Value;
            }
        }

        public bool IsValid{ get; set; }

        /// <summary>
        /// Only this constructor sets EncodeType. The string and long constructors leave it at the
        /// enum's first member, Void.
        /// </summary>
        public BRIRERELParamValue()
        {
            this.EncodeType = BRIRERELParamValueType.String;
        }

        public BRIRERELParamValue(string value)
        {
            this.Value = value;
        }

        public BRIRERELParamValue(long value)
        {
            this.Value = value.ToString();
        }

        /// <summary>
        /// 解析字符串数据
        /// </summary>
        private void Parse()
        {
            // A null or empty string clears every cached view to false or 0.
            if (string.IsNullOrEmpty(mStringValue))
            {
                mBoolValue = false;
                mLongValue = 0;
                mFloatValue = 0;
            }
            else if (Boolean.TryParse(mStringValue, out mBoolValue))
            {
                // Boolean.TryParse accepts "true" or "false" in any case, and the result fills the
                // numeric views with 1 or 0.
                mLongValue = mBoolValue ? 1 : 0;
                mFloatValue = mBoolValue ? 1 : 0;
            }
            else
            {
                if (Int64.TryParse(mStringValue, out mLongValue))
                {
                    // Only positive integers count as true: "42" gives true and "-3" gives false.
                    mBoolValue = mLongValue > 0 ? true : false;
                }
                else
                {
                    // A non-integer such as "2.5" gets long 0 and false, while the float parse
                    // below can still give 2.5 under a culture that uses '.' as its decimal mark.
                    mLongValue = 0;
                    mBoolValue = false;
                }

                if (!Single.TryParse(mStringValue, out mFloatValue))
                {
                    mFloatValue = 0;
                }
            }
        }

        public override string ToString()
        {
            return mStringValue;
        }
        
        public virtual bool Decode(string strValue)
        {
            if(string.IsNullOrEmpty(strValue))
            {
                // Null or empty input resets through the setter, returns true and leaves IsValid
                // as it was.
                Value = null;
                return true;
            }
            try 
            { 
                var jValueObject = JToken.Parse(strValue);
                // Expects an object with a "value" member. A missing member, a non-object or
                // malformed JSON throws, and the catch below sets IsValid to false.
                Value = jValueObject["value"].ToObject<string>();
                Foundations.Debuger.Log("log_ver1.0","RM: Decode succeeded: " + Value);
                IsValid = true;
            }
            catch (Exception)
            {
                Foundations.Debuger.Log("log_ver1.0","RM: Decode failed: " + strValue);
                IsValid = false;
            }
            // Returns true on every path, so success is reported only through IsValid.
            return true;
        }

        public virtual string Encode()
        {
            try
            { 
                // Only [JsonProperty] members are written, so a plain base instance, whose Value
                // is not one, encodes as {}.
                return JsonConvert.SerializeObject(this, Formatting.None);
            }
            catch (Exception e)
            {
                Debug.Log("Error: Encode Exception " + e.ToString());
                // On failure the exception is only logged and the caller gets null.
                return null;
            }
        }

        /// <summary>
        /// The base class gives IntPtr.Zero here and 0 from EncodeNumber; only overrides such as
        /// the claw control's return real data.
        /// </summary>
        public virtual IntPtr EncodeStruct()
        {
            return IntPtr.Zero;
        }

        public virtual UInt64 EncodeNumber(){
            return 0;
        }
    }
}
