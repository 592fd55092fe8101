using UnityEngine;

namespace Base.TOOL
{
    /// <summary>
    /// Component singleton: Instance is the T already in the scene, or one added to a new object
    /// named after T. Derived classes keep their own Awake; IsSingle tells a later copy to step
    /// aside.
    /// </summary>
    public class U3DSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<T>();
                    if (mInstance == null)
                    {
                        mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// True for the one instance: the first copy to ask claims the place, a later copy gets
        /// false while the first is alive.
        /// </summary>
        protected bool IsSingle
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = this as T;
                }
                return mInstance == this;
            }
        }
    }
}
