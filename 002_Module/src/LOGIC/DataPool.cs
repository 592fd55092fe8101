using UnityEngine;

namespace LOGIC
{
    /// <summary>
    /// The app's shared data tree, reached through static calls by key path. It lives for the
    /// whole run, whether or not the component is on the root object.
    /// </summary>
    public class DataPool : MonoBehaviour
    {
        private static readonly Data mRoot = new Data();

        /// <summary>
        /// Adds a child of the root. With cover, an existing child of that key takes the value
        /// and is returned instead; without it a second child of the same key is added, and
        /// FindChild keeps finding the first.
        /// </summary>
        public static Data CreateChildData(string key, object value, bool cover = false)
        {
            if (cover)
            {
                Data data = mRoot.FindChild(key);
                if (data != null)
                {
                    data.Value = value;
                    return data;
                }
            }
            return mRoot.CreatChildData(key, value);
        }

        public static Data FindChild(params string[] keys)
        {
            return mRoot.FindChild(keys);
        }

        public static void DeleteChild(string key)
        {
            mRoot.DeleteChildData(key);
        }

        public static void DeleteChild(Data data)
        {
            mRoot.DeleteChildData(data);
        }
    }
}
