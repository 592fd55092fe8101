using UnityEngine;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Plain (non-component) singleton base: Instance creates T on first use. gameObject is a
    /// scene object made on first use for the components the singleton needs (kept across scene
    /// loads).
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T mInstance;
        private static readonly object mLock = new object();

        private GameObject mGameObject;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mLock)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new T();
                        }
                    }
                }
                return mInstance;
            }
        }

        public GameObject gameObject
        {
            get
            {
                if (mGameObject == null)
                {
                    mGameObject = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(mGameObject);
                }
                return mGameObject;
            }
        }

        /// <summary>
        /// Drops the instance (and its scene object), so the next Instance access creates a new one.
        /// </summary>
        public virtual void UnInitSingleton()
        {
            if (mGameObject != null)
            {
                Object.Destroy(mGameObject);
                mGameObject = null;
            }
            lock (mLock)
            {
                if (ReferenceEquals(mInstance, this))
                {
                    mInstance = null;
                }
            }
        }
    }
}
