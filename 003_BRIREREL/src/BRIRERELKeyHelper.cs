/*
 * Converts between BRIRERELKeys members, the numeric key values used on the wire, and the
 * KeyPropertyAttribute on each member. The lookup methods share a table that reflection fills the
 * first time one of them runs, while GetCachedKeyProperty reads the table without building it.
 * BRIRERELResult uses these lookups to turn a received number into a key and to choose the type
 * its value is deserialized into.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// 参数Key值与Key枚举类型转换的辅助类
    /// </summary>
    public static class BRIRERELKeyHelper
    {
        /// <summary>
        /// Maps wire value to enum member and is filled only by LoadKeyAttributes.
        /// </summary>
        static Dictionary<uint, BRIRERELKeys> mKeyMap = new Dictionary<uint, BRIRERELKeys>();

        /// <summary>
        /// Indexed by the enum's integer value. The 344 slots match the loop bound in
        /// LoadKeyAttributes, and a member without the attribute leaves its slot null.
        /// </summary>
        static KeyPropertyAttribute[] mAttributes = new KeyPropertyAttribute[344];

        /// <summary>
        /// Set after the first complete load so that later calls skip the reflection pass.
        /// </summary>
        static bool mKeyLoaded = false;

        /// <summary>
        /// 获取对应Key的属性
        /// </summary>
        /// <param name="key">Key值枚举类型</param>
        /// <returns>Key属性</returns>
        public static KeyPropertyAttribute GetKeyProperty(BRIRERELKeys key)
        {
            LoadKeyAttributes();
            // An enum value outside 0–343 makes this index throw IndexOutOfRangeException, and a
            // member without the attribute returns null.
            return mAttributes[(int)key];
        }

        /// <summary>
        /// Does not call LoadKeyAttributes. Until something else loads the table, or when the value
        /// is unknown, it returns BRIRERELKeyNone and leaves attribute unchanged.
        /// </summary>
        public static BRIRERELKeys GetCachedKeyProperty(uint keyValue, ref KeyPropertyAttribute attribute)
        {
            BRIRERELKeys key = BRIRERELKeys.BRIRERELKeyNone;
            if (mKeyMap.TryGetValue(keyValue, out key))
            {
                attribute = mAttributes[(int)key];
            }
            return key;
        }

        /// <summary>
        /// 通过整型值获取Key枚举值
        /// </summary>
        /// <param name="keyValue">整型值</param>
        /// <returns>Key枚举值</returns>
        public static BRIRERELKeys GetKeyByKeyValue(uint keyValue)
        {
            LoadKeyAttributes();
            // A value that is not in the table gives BRIRERELKeyNone.
            BRIRERELKeys key = BRIRERELKeys.BRIRERELKeyNone;
            if (mKeyMap.TryGetValue(keyValue, out key))
            {
                return key;
            }
            return BRIRERELKeys.BRIRERELKeyNone;
        }

        /// <summary>
        /// 获取Key整型值
        /// </summary>
        /// <param name="key">Key枚举</param>
        /// <returns>Key整型值</returns>
        public static uint GetKeyValueByKey(BRIRERELKeys key)
        {
            LoadKeyAttributes();
            KeyPropertyAttribute attribute = mAttributes[(int)key];
            if (attribute != null)
            {
                return attribute.Value;
            }
            // Keys without the attribute give 0, which callers cannot tell apart from an attribute
            // whose Value is 0.
            return 0;
        }

        /// <summary>
        /// 检查Key是否有对应的访问权限
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="type">需要访问的权限</param>
        /// <returns></returns>
        public static bool HasAccessType(BRIRERELKeys key, KeyAccessType type)
        {
            LoadKeyAttributes();
            KeyPropertyAttribute attribute = mAttributes[(int)key];
            if (attribute != null)
            {
                // AccessType is tested as bit flags, so any shared bit is enough: asking with
                // several flags combined is true when the key has at least one of them.
                return (attribute.AccessType & type) != 0;
            }
            return false;
        }

        static void LoadKeyAttributes()
        {
            if (mKeyLoaded)
            {
                return;
            }
            // Walks every integer from BRIRERELKeyNone up to 343. An integer with no named member
            // turns into a digit string, GetMember finds nothing for it, and it is skipped.
            for (BRIRERELKeys key = BRIRERELKeys.BRIRERELKeyNone; (int)key < 344; key++)
            {
                MemberInfo[] infos = typeof(BRIRERELKeys).GetMember(key.ToString());

                if (infos == null || infos.Length == 0)
                {
                    continue;
                }
                MemberInfo info = infos[0];
                if (info == null)
                {
                    continue;
                }
                object[] attributes = info.GetCustomAttributes(typeof(KeyPropertyAttribute), false);
                if (attributes == null || attributes.Length == 0)
                {
                    continue;
                }
                KeyPropertyAttribute property = (KeyPropertyAttribute)attributes[0];
                // Add throws ArgumentException when two members carry the same Value, and
                // mKeyLoaded then stays false.
                mKeyMap.Add(property.Value, key);
                mAttributes[(int)key] = property;
            }
            // Set only after the loop ends, so a pass that throws part-way is not treated as a
            // finished load.
            mKeyLoaded = true;
        }
    }
}
