// Stand-in for UnityEngine.GameObject (an object of the scene: name, tag, active state, components, transform hierarchy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mDontDestroyOnLoad;
        // True for a Resources template: it is an asset, never part of the scene.
        internal bool mIsAsset;
        // True for a prefab's stand-in content (Resources placeholders, their clones and children).
        internal bool mIsPlaceholder;
        // True when a prefab's script list names all of the object's children: Find creates no others.
        internal bool mChildrenListed;
        private string mTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type type in components)
            {
                if (GetComponent(type) == null)
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool isAsset, bool rectTransform)
        {
            this.name = name;
            mIsAsset = isAsset;
            mTransform = rectTransform ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag
        {
            get { return mTag; }
            set { mTag = value ?? "Untagged"; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (mIsDestroyed || !mActiveSelf)
                {
                    return false;
                }
                Transform parent = mTransform.mParent;
                if ((object)parent == null)
                {
                    return !mIsAsset;
                }
                return parent.mGameObject.activeInHierarchy;
            }
        }

        // Active in its hierarchy, counting a Resources template as active: what the component searches look at.
        internal bool ActiveForSearch
        {
            get
            {
                if (mIsDestroyed || !mActiveSelf)
                {
                    return false;
                }
                Transform parent = mTransform.mParent;
                return (object)parent == null || parent.mGameObject.ActiveForSearch;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so a tag that is not defined just gives false
            // here, while Unity treats such a tag as an error.
            return mTag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType, true);
        }

        public T GetComponent<T>()
        {
            Component component = GetComponent(typeof(T));
            if (component == null)
            {
                return default(T);
            }
            return (T)(object)component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in mComponents)
            {
                if (!component.mIsDestroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            // Unlike Unity, where a missing component gives null, a placeholder here gets the
            // component added and returned when PrefabContent.CanAdd allows its type.
            if (mIsPlaceholder && PrefabContent.CanAdd(type))
            {
                return Engine.AddComponent(this, type, true);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in mComponents)
            {
                if (!component.mIsDestroyed && component is T)
                {
                    result.Add((T)(object)component);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T found in EnumerateInChildren<T>(includeInactive))
            {
                return found;
            }
            // As in GetComponent, a placeholder that is active for search, or is searched with
            // includeInactive, gets a missing component added here instead of giving default.
            if (mIsPlaceholder && PrefabContent.CanAdd(typeof(T)) && (includeInactive || ActiveForSearch))
            {
                return (T)(object)Engine.AddComponent(this, typeof(T), true);
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return new List<T>(EnumerateInChildren<T>(includeInactive)).ToArray();
        }

        private IEnumerable<T> EnumerateInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result;
        }

        private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !gameObject.ActiveForSearch)
            {
                return;
            }
            foreach (Component component in gameObject.mComponents)
            {
                if (!component.mIsDestroyed && component is T)
                {
                    result.Add((T)(object)component);
                }
            }
            foreach (Transform child in gameObject.mTransform.mChildren.ToArray())
            {
                CollectInChildren(child.mGameObject, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            Transform current = mTransform;
            while ((object)current != null)
            {
                if (current.mGameObject.ActiveForSearch)
                {
                    foreach (Component component in current.mGameObject.mComponents)
                    {
                        if (!component.mIsDestroyed && component is T)
                        {
                            return (T)(object)component;
                        }
                    }
                }
                current = current.mParent;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Engine.FindActive(name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing here and gives null, while Unity
            // throws a UnityException for it.
            foreach (GameObject gameObject in Engine.FindActiveWithTag(tag))
            {
                return gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return new List<GameObject>(Engine.FindActiveWithTag(tag)).ToArray();
        }
    }
}
