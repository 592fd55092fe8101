/*
 * Placed on enum fields to give each key its wire number, the type its value deserializes into and
 * its access flags. BRIRERELKeyHelper reads it through reflection.
 */
using System;

namespace BRIREREL
{
    [AttributeUsage(AttributeTargets.Field)]
    public class KeyPropertyAttribute : Attribute
    {
        Type mDataType;						// 参数数据类型
        uint mValue;								// 参数对应的数值
        /// <summary>
        /// HasAccessType tests this value with a bitwise AND, so it can hold several flags at once.
        /// </summary>
        KeyAccessType mAccessType;  //参数是否只读

        public KeyPropertyAttribute(uint value, Type type, KeyAccessType accessType)
        {
            mValue = value;
            mDataType = type;
            mAccessType = accessType;
        }

        public Type DataType
        {
            get { return mDataType; }
            private set { mDataType = value; }
        }

        public uint Value
        {
            get { return mValue; }
            private set { mValue = value; }
        }

        public KeyAccessType AccessType
        {
            get { return mAccessType; }
            private set { mAccessType = value; }
        }
    }
}
