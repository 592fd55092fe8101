/*
 * Keeps a tree of keyed nodes, each holding an untyped value, a parent link, ordered children and
 * callbacks told of every value it is given. Children are added through CreatChildData, which
 * links child to parent without calling listeners. FindChild walks keys down from a node and Path
 * walks parents up. GetValue reads the stored object back as a requested type, converting it when
 * it is held as another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Base.TOOL;

namespace LOGIC
{
    /// <summary>
    /// A node of a data tree: a key, a value and child nodes. Setting Value calls every listener
    /// with the new value, even when it is unchanged.
    /// </summary>
    public class BaseData<T> : IData<T>, IDataNode where T : BaseData<T>, new()
    {
        private string mKey;
        private object mValue;
        private T mParent;
        private readonly List<T> mChildren = new List<T>();
        private readonly List<DataCallback> mListeners = new List<DataCallback>();

        public string Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        public string Path
        {
            // Joins keys from the root down with slashes: "FPVFullDisplay" under "Display" under
            // "Setting" gives "Setting/Display/FPVFullDisplay".
            get { return mParent == null ? mKey : mParent.Path + "/" + mKey; }
        }

        public object Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                // The listener list is copied first, so a callback may start or stop listeners
                // during the call without disturbing this round; such changes apply from the next
                // set.
                List<DataCallback> listeners = new List<DataCallback>(mListeners);
                for (int index = 0; index < listeners.Count; index++)
                {
                    listeners[index](value);
                }
            }
        }

        public List<T> Children
        {
            get { return mChildren; }
        }

        public T FindChild(params string[] keys)
        {
            return FindChild(0, keys);
        }

        /// <summary>
        /// Follows keys from keys[index] down the tree; null when a key on the way is missing.
        /// </summary>
        public T FindChild(int index, params string[] keys)
        {
            if (index >= keys.Length)
            {
                // Running out of keys means this node is the target, so an empty key list returns
                // the node itself.
                return (T)this;
            }
            for (int childIndex = 0; childIndex < mChildren.Count; childIndex++)
            {
                // When several children share a key, only the first is ever followed.
                if (mChildren[childIndex].Key == keys[index])
                {
                    return mChildren[childIndex].FindChild(index + 1, keys);
                }
            }
            return null;
        }

        public T CreatChildData(string key, object value)
        {
            T child = new T();
            // Fields are set directly rather than through Value, so the child's first value
            // reaches no listener; (T)this needs the node itself to be a T.
            child.mKey = key;
            child.mValue = value;
            child.mParent = (T)this;
            mChildren.Add(child);
            return child;
        }

        public void DeleteChildData(string key)
        {
            T child = FindChild(key);
            if (child != null)
            {
                DeleteChildData(child);
            }
        }

        public void DeleteChildData(T child)
        {
            if (mChildren.Remove(child))
            {
                child.mParent = null;
            }
        }

        public void ClearChildren()
        {
            for (int index = 0; index < mChildren.Count; index++)
            {
                mChildren[index].mParent = null;
            }
            mChildren.Clear();
        }

        /// <summary>
        /// The value as TYPE, converted when it is stored as another type (an int read as float);
        /// default(TYPE) when there is no value.
        /// </summary>
        public TYPE GetValue<TYPE>()
        {
            if (mValue == null)
            {
                return default(TYPE);
            }
            if (mValue is TYPE)
            {
                return (TYPE)mValue;
            }
            if (typeof(TYPE).IsEnum)
            {
                // An enum is built from a stored number, so an int 2 becomes the member whose
                // value is 2.
                return (TYPE)Enum.ToObject(typeof(TYPE), mValue);
            }
            // Other mismatches go through Convert, such as an int 3 read as float giving 3f; a
            // value that cannot be converted throws.
            return (TYPE)Convert.ChangeType(mValue, typeof(TYPE), CultureInfo.InvariantCulture);
        }

        public string GetKey()
        {
            return mKey;
        }

        public void StartListener(DataCallback callback)
        {
            mListeners.Add(callback);
        }

        public void StopListener(DataCallback callback)
        {
            mListeners.Remove(callback);
        }

        public void StopAllListener()
        {
            mListeners.Clear();
        }
    }
}
