/*
 * Turns one reply into a typed result. The string constructor reads Tag as the sequence number,
 * maps Key through BRIRERELKeyHelper and reads Error; on success it builds Value as the type named
 * by the key's KeyPropertyAttribute. Parse and creation failures set ErrorCode to -1, or keep the
 * reply's own error code, and fill ErrorDesc, which is logged, instead of throwing. The key-only
 * constructor makes an empty result for a query.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELResult
    {
        /// <summary>
        /// 根据Key创建参数信息，用于查询信息
        /// </summary>
        /// <param name="key">Key</param>
        public BRIRERELResult(BRIRERELKeys key)
        {
            // ErrorCode stays 0, so Succeeded reports true while Value is null.
            Key = key;
        }

        /// <summary>
        /// 根据Json字符串创建参数信息
        /// </summary>
        /// <param name="jsonStr">字符串</param>
        
        public BRIRERELResult(string jsonStr)
        {
            parseJsonData(jsonStr);
        }

        /// <summary>
        /// 解析Json格式的返回结果，以设置对象的属性
        /// </summary>
        /// <param name="str">Json数据</param>
        private void parseJsonData(string str)
        {
            // An empty reply fails before any field is read, so Key and SequenceNumber keep their
            // defaults.
            if (string.IsNullOrEmpty(str))
            {
                ErrorCode = -1;
                ErrorDesc = "数据为空!";
                return;
            }
            try
            {
                var jobject = JToken.Parse(str);
                // Read as Int64 and cast down, so a Tag of 4294967297 becomes 1 and -1 becomes
                // 4294967295. A missing Tag, Key or Error member makes ToObject throw, which the
                // catch handles.
                SequenceNumber = (UInt32)jobject["Tag"].ToObject<Int64>();
                uint keyValue = jobject["Key"].ToObject<uint>();
                // An unknown wire value maps to BRIRERELKeyNone, and value creation then depends
                // on that key's attribute.
                Key = BRIRERELKeyHelper.GetKeyByKeyValue(keyValue);
                this.ErrorCode = jobject["Error"].ToObject<Int64>();

                if (this.ErrorCode == 0)
                {
                    // JToken.ToString gives indented JSON for an object but the bare text for a
                    // scalar, so 5 becomes "5". A JSON null becomes an empty string, and a missing
                    // Value member throws.
                    string value = jobject["Value"].ToString();
                    Value = this.CreateParamValueFromValue(value);
                    // If creation fails, Value is null and ErrorDesc names the cause; here the
                    // code becomes -1.
                    if (Value == null)
                    {
                        ErrorCode = -1;
                    }
                }
                else
                {
                    // A nonzero device error keeps that code and leaves Value null.
                    ErrorDesc = "命令执行超时或错误：" + ErrorCode;
                }
            }
            catch(Exception)

            {
                // Any exception above, such as malformed JSON or a missing member, replaces
                // ErrorCode with -1.
                ErrorCode = -1;
                ErrorDesc = "JSON数据解析错误！";
            }
            // Only failures set ErrorDesc, so a successful reply is not logged.
            if (ErrorDesc != null)
            {
                Debug.Log("Error: " + ErrorDesc + "  Data:" + str);
            }
        }

        /// <summary>
        /// 创建对应类型的参数对象
        /// </summary>
        /// <param name="value">参数Json数据</param>
        /// <returns>参数对象</returns>
        private BRIRERELParamValue CreateParamValueFromValue(string value)
        {
            // Subclasses of BRIRERELParamValue are deserialized from the JSON, and an empty value
            // gives a default instance. A void type wraps the raw text. Any other type gives null.
            BRIRERELParamValue paramValue = null;
            // GetKeyProperty also runs the one-time key table load if it has not happened yet.
            var attribute = BRIRERELKeyHelper.GetKeyProperty(Key);

            if (attribute != null)
            {
                // IsSubclassOf is false for BRIRERELParamValue itself, so a key typed as the base
                // class goes to the error branch below.
                if (attribute.DataType.IsSubclassOf(typeof(BRIRERELParamValue)))
                {
                    try
                    {
                        if (String.IsNullOrEmpty(value))
                        {
                            // An empty value, which includes a JSON null, gives a default instance
                            // of the key's type rather than an error.
                            paramValue = (BRIRERELParamValue)Activator.CreateInstance(attribute.DataType);
                        }
                        else
                        {
                            // Builds the subclass through its parameterless constructor and fills
                            // matching [JsonProperty] members; by default, JSON fields with no
                            // matching member are ignored.
                            paramValue = (BRIRERELParamValue)JsonConvert.DeserializeObject(value, attribute.DataType);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorDesc = "Key(" + Key + ")创建对象失败！Type:" + attribute.DataType + " Exception:" + ex.ToString();
                    }
                }
                else if (attribute.DataType == typeof(void))
                {
                    // Void-typed keys keep the raw text, so "1" gives BoolValue true, IntValue 1
                    // and FloatValue 1, and EncodeType stays Void.
                    paramValue = new BRIRERELParamValue(value);
                }
                else
                {
                    ErrorDesc = "Key(" + Key + ")不是DJIParamValue的子类！Type:" + attribute.DataType;
                }
            }
            else
            {
                ErrorDesc = "Key(" + Key + ")属性未定义！";
            }
            return paramValue;
        }

        /// <summary>
        /// Key 类型
        /// </summary>
        public BRIRERELKeys Key { get; private set; }

        /// <summary>
        /// 用于返回异步回调结果的序列号
        /// </summary>
        public uint SequenceNumber { get; private set; }

        /// <summary>
        /// 查询的Key值
        /// </summary>
        public BRIRERELParamValue Value { get; private set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public Int64 ErrorCode { get; private set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrorDesc { get; private set; }

        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool Succeeded
        {
            get
            {
                // Any nonzero code counts as failure, including the -1 set for local failures.
                return ErrorCode == 0;
            }
        }
    }
}
