// Stand-in for the Unity player itself: the host that owns the scene, runs frames (life cycle, coroutines, delayed calls, destroys, scene loads) on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Time;
            public float RepeatRate;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private sealed class SceneLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private static float sFrameStep = 1f / 30f;
        private static readonly List<GameObject> sRoots = new List<GameObject>();
        private static readonly List<GameObject> sAssets = new List<GameObject>();
        private static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> sPendingDestroys = new List<PendingDestroy>();
        private static readonly List<SceneLoad> sSceneLoads = new List<SceneLoad>();
        internal static bool sInEndOfFrame;

        // Run by the other parts of the stand-in: after the Update pass of each frame, and by Reset.
        internal static event Action FrameUpdated;
        internal static event Action Resetting;

        public static float FrameStep
        {
            get { return sFrameStep; }
            set { sFrameStep = value; }
        }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject root in sRoots)
                {
                    if (!root.mIsDestroyed)
                    {
                        roots.Add(root);
                    }
                }
                return roots;
            }
        }

        public static void RunFrame()
        {
            try
            {
                Time.Advance(sFrameStep);
                Input.BeginFrame();
                RunStarts();
                // FixedUpdate is sent exactly once per frame, whatever the frame step, while Unity
                // sends it as many times as the fixed timestep fits into the elapsed time, which
                // can be zero or several times in one frame.
                SendToAll("FixedUpdate");
                SendToAll("Update");
                RunInvokes();
                RunCoroutines(false);
                if (FrameUpdated != null)
                {
                    try
                    {
                        FrameUpdated();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                SendToAll("LateUpdate");
                // Every scene load asked for during the frame is finished here, after LateUpdate,
                // and its AsyncOperation is marked done at once, while Unity carries an
                // asynchronous load out over later frames.
                RunSceneLoads();
                sInEndOfFrame = true;
                RunCoroutines(true);
                sInEndOfFrame = false;
                // Destroys run only after the end-of-frame coroutines, so a WaitForEndOfFrame
                // routine still finds objects destroyed during the frame, while Unity destroys
                // them after the Update loop, before rendering and before those coroutines resume.
                RunDestroys();
            }
            finally
            {
                sInEndOfFrame = false;
            }
        }

        public static void Wait(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - sFrameStep * 0.001f;
            while (Time.realtimeSinceStartup < end)
            {
                RunFrame();
            }
        }

        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject root in Roots)
            {
                if (root.name != parts[0])
                {
                    continue;
                }
                GameObject found = FindBelow(root.transform, parts, 1, false);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void Reset()
        {
            // OnDestroy handlers may make new objects; those go too.
            for (int pass = 0; pass < 3 && (sRoots.Count > 0 || sAssets.Count > 0); pass++)
            {
                foreach (GameObject root in Roots)
                {
                    DestroyNow(root);
                }
                foreach (GameObject asset in sAssets.ToArray())
                {
                    DestroyNow(asset);
                }
            }
            sRoots.Clear();
            sAssets.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            sPendingDestroys.Clear();
            sSceneLoads.Clear();
            if (Resetting != null)
            {
                Resetting();
            }
            Time.ResetTime();
            Random.ResetSeed();
            Screen.ResetScreen();
            Input.ResetInput();
            Cursor.ResetCursor();
            PlayerPrefs.ResetForTests();
            Resources.ResetCache();
            Application.ResetState();
            SceneManager.ResetScenes();
        }

        // ---- objects and hierarchy ----

        internal static void RegisterGameObject(GameObject gameObject)
        {
            if (gameObject.mIsAsset)
            {
                sAssets.Add(gameObject);
            }
            else
            {
                sRoots.Add(gameObject);
            }
        }

        // A clone's child is made as a root first; this takes it out of the roots once it has its parent.
        internal static void DetachRoot(GameObject gameObject)
        {
            sRoots.Remove(gameObject);
        }

        internal static int GetSiblingIndex(Transform transform)
        {
            if ((object)transform.mParent != null)
            {
                return transform.mParent.mChildren.IndexOf(transform);
            }
            return RootList(transform.mGameObject).IndexOf(transform.mGameObject);
        }

        internal static void SetSiblingIndex(Transform transform, int index)
        {
            if ((object)transform.mParent != null)
            {
                MoveInList(transform.mParent.mChildren, transform, index);
            }
            else
            {
                MoveInList(RootList(transform.mGameObject), transform.mGameObject, index);
            }
        }

        private static List<GameObject> RootList(GameObject root)
        {
            return root.mIsAsset ? sAssets : sRoots;
        }

        private static void MoveInList<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, item);
        }

        internal static void SetParent(Transform child, Transform parent, bool worldPositionStays)
        {
            if ((object)child.mParent == (object)parent)
            {
                return;
            }
            for (Transform check = parent; (object)check != null; check = check.mParent)
            {
                if ((object)check == (object)child)
                {
                    Debug.LogError("A transform cannot be parented to one of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = child.position;
            Quaternion worldRotation = child.rotation;
            Vector3 worldScale = child.lossyScale;
            if ((object)child.mParent != null)
            {
                child.mParent.mChildren.Remove(child);
            }
            else
            {
                sRoots.Remove(child.mGameObject);
                sAssets.Remove(child.mGameObject);
            }
            child.mParent = parent;
            if ((object)parent != null)
            {
                parent.mChildren.Add(child);
            }
            else if (child.mGameObject.mIsAsset)
            {
                sAssets.Add(child.mGameObject);
            }
            else
            {
                sRoots.Add(child.mGameObject);
            }
            if (worldPositionStays)
            {
                child.rotation = worldRotation;
                Vector3 parentScale = (object)parent == null ? Vector3.one : parent.lossyScale;
                child.mLocalScale = new Vector3(
                    parentScale.x == 0f ? 0f : worldScale.x / parentScale.x,
                    parentScale.y == 0f ? 0f : worldScale.y / parentScale.y,
                    parentScale.z == 0f ? 0f : worldScale.z / parentScale.z);
                child.position = worldPosition;
            }
            RefreshHierarchy(child.mGameObject);
        }

        internal static GameObject FindBelow(Transform start, string[] parts, int index, bool activeOnly)
        {
            if (activeOnly && !start.mGameObject.activeInHierarchy)
            {
                return null;
            }
            if (index == parts.Length)
            {
                return start.mGameObject;
            }
            foreach (Transform child in start.mChildren)
            {
                if (child.mGameObject.name != parts[index])
                {
                    continue;
                }
                GameObject found = FindBelow(child, parts, index + 1, activeOnly);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Every live object of the scene, roots first then children, depth first.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in sRoots.ToArray())
            {
                if (!root.mIsDestroyed)
                {
                    CollectSubtree(root, result);
                }
            }
            return result;
        }

        private static void CollectSubtree(GameObject gameObject, List<GameObject> result)
        {
            result.Add(gameObject);
            foreach (Transform child in gameObject.mTransform.mChildren.ToArray())
            {
                CollectSubtree(child.mGameObject, result);
            }
        }

        internal static GameObject FindActive(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject gameObject in SceneObjects())
                {
                    if (gameObject.name == name && gameObject.activeInHierarchy)
                    {
                        return gameObject;
                    }
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject gameObject in SceneObjects())
            {
                if (gameObject.name != parts[0] || (fromRoot && (object)gameObject.mTransform.mParent != null))
                {
                    continue;
                }
                GameObject found = FindBelow(gameObject.mTransform, parts, 1, true);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static IEnumerable<GameObject> FindActiveWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject gameObject in SceneObjects())
            {
                if (gameObject.CompareTag(tag) && gameObject.activeInHierarchy)
                {
                    result.Add(gameObject);
                }
            }
            return result;
        }

        internal static IEnumerable<Object> FindSceneObjects(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject gameObject in SceneObjects())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    result.Add(gameObject);
                    continue;
                }
                foreach (Component component in gameObject.mComponents)
                {
                    if (!component.mIsDestroyed && type.IsInstanceOfType(component))
                    {
                        result.Add(component);
                    }
                }
            }
            return result;
        }

        // ---- components and life cycle ----

        internal static Component AddComponent(GameObject gameObject, Type type, bool runLifeCycle)
        {
            if (gameObject.mIsDestroyed)
            {
                Debug.LogError("Cannot add a component to a destroyed GameObject.");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform))
            {
                return gameObject.mTransform;
            }
            if (type == typeof(RectTransform))
            {
                return MakeRectTransform(gameObject);
            }
            if (runLifeCycle)
            {
                foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    {
                        if (required != null && FindOwnComponent(gameObject, required) == null)
                        {
                            AddComponent(gameObject, required, true);
                        }
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.mGameObject = gameObject;
            gameObject.mComponents.Add(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                sBehaviours.Add(behaviour);
            }
            if (runLifeCycle)
            {
                PrefabContent.Deserialize(component);
                if (behaviour != null)
                {
                    RefreshBehaviour(behaviour);
                }
            }
            return component;
        }

        internal static Component FindOwnComponent(GameObject gameObject, Type type)
        {
            foreach (Component component in gameObject.mComponents)
            {
                if (!component.mIsDestroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        private static RectTransform MakeRectTransform(GameObject gameObject)
        {
            RectTransform existing = gameObject.mTransform as RectTransform;
            if (existing != null)
            {
                return existing;
            }
            Transform old = gameObject.mTransform;
            RectTransform rect = new RectTransform();
            rect.mGameObject = gameObject;
            rect.mParent = old.mParent;
            rect.mLocalRotation = old.mLocalRotation;
            rect.mLocalScale = old.mLocalScale;
            rect.mChildren.AddRange(old.mChildren);
            foreach (Transform child in rect.mChildren)
            {
                child.mParent = rect;
            }
            if ((object)old.mParent != null)
            {
                List<Transform> siblings = old.mParent.mChildren;
                siblings[siblings.IndexOf(old)] = rect;
            }
            gameObject.mTransform = rect;
            gameObject.mComponents[gameObject.mComponents.IndexOf(old)] = rect;
            rect.localPosition = old.mLocalPosition;
            old.mIsDestroyed = true;
            return rect;
        }

        // Brings every behaviour of the object and its children in line with their active state.
        internal static void RefreshHierarchy(GameObject gameObject)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSubtree(gameObject, objects);
            foreach (GameObject current in objects)
            {
                foreach (Component component in current.mComponents.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour != null)
                    {
                        RefreshBehaviour(behaviour);
                    }
                }
            }
        }

        internal static void RefreshBehaviour(Behaviour behaviour)
        {
            if (behaviour.mIsDestroyed || behaviour.mGameObject.mIsDestroyed)
            {
                return;
            }
            bool active = behaviour.mGameObject.activeInHierarchy;
            if (active && !behaviour.mAwakeCalled)
            {
                behaviour.mAwakeCalled = true;
                ScriptMessages.Send(behaviour, "Awake");
                if (behaviour.mIsDestroyed)
                {
                    return;
                }
                active = behaviour.mGameObject.activeInHierarchy;
            }
            if (active && behaviour.mEnabled && !behaviour.mEnableCalled)
            {
                behaviour.mEnableCalled = true;
                ScriptMessages.Send(behaviour, "OnEnable");
            }
            else if ((!active || !behaviour.mEnabled) && behaviour.mEnableCalled)
            {
                behaviour.mEnableCalled = false;
                ScriptMessages.Send(behaviour, "OnDisable");
                if (!behaviour.mGameObject.activeInHierarchy)
                {
                    StopAllCoroutines(behaviour as MonoBehaviour);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (Behaviour behaviour in sBehaviours.ToArray())
            {
                if (!behaviour.mIsDestroyed && behaviour.mEnableCalled && !behaviour.mStartCalled)
                {
                    behaviour.mStartCalled = true;
                    object result = ScriptMessages.Send(behaviour, "Start");
                    IEnumerator routine = result as IEnumerator;
                    MonoBehaviour owner = behaviour as MonoBehaviour;
                    if (routine != null && owner != null)
                    {
                        StartCoroutine(owner, routine, "Start");
                    }
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (Behaviour behaviour in sBehaviours.ToArray())
            {
                if (!behaviour.mIsDestroyed && behaviour.mEnableCalled && behaviour.mStartCalled)
                {
                    ScriptMessages.Send(behaviour, message);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.Target = target;
            pending.Time = Time.time + delay;
            sPendingDestroys.Add(pending);
            target.mDestroyPending = true;
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy pending in sPendingDestroys.ToArray())
            {
                if (Time.time >= pending.Time)
                {
                    sPendingDestroys.Remove(pending);
                    DestroyNow(pending.Target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.mIsDestroyed)
            {
                return;
            }
            GameObject gameObject = target as GameObject;
            if (gameObject != null)
            {
                DestroyGameObject(gameObject);
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                DestroyComponent(component);
                return;
            }
            target.mIsDestroyed = true;
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSubtree(gameObject, objects);
            foreach (GameObject current in objects)
            {
                foreach (Component component in current.mComponents.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour != null && !behaviour.mIsDestroyed && behaviour.mEnableCalled)
                    {
                        behaviour.mEnableCalled = false;
                        ScriptMessages.Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (GameObject current in objects)
            {
                foreach (Component component in current.mComponents.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour != null && !behaviour.mIsDestroyed && behaviour.mAwakeCalled)
                    {
                        ScriptMessages.Send(behaviour, "OnDestroy");
                    }
                }
            }
            Transform transform = gameObject.mTransform;
            if ((object)transform.mParent != null)
            {
                transform.mParent.mChildren.Remove(transform);
            }
            sRoots.Remove(gameObject);
            sAssets.Remove(gameObject);
            foreach (GameObject current in objects)
            {
                current.mIsDestroyed = true;
                foreach (Component component in current.mComponents)
                {
                    ForgetComponent(component);
                }
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                if (behaviour.mEnableCalled)
                {
                    behaviour.mEnableCalled = false;
                    ScriptMessages.Send(behaviour, "OnDisable");
                }
                if (behaviour.mAwakeCalled)
                {
                    ScriptMessages.Send(behaviour, "OnDestroy");
                }
            }
            if ((object)component.mGameObject != null)
            {
                component.mGameObject.mComponents.Remove(component);
            }
            ForgetComponent(component);
        }

        private static void ForgetComponent(Component component)
        {
            component.mIsDestroyed = true;
            Behaviour behaviour = component as Behaviour;
            if ((object)behaviour == null)
            {
                return;
            }
            sBehaviours.Remove(behaviour);
            MonoBehaviour owner = behaviour as MonoBehaviour;
            if ((object)owner != null)
            {
                StopAllCoroutines(owner);
                CancelInvoke(owner, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine routine is null.");
                return null;
            }
            if (owner.mIsDestroyed || !owner.mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            sCoroutines.Add(coroutine);
            coroutine.Step();
            if (coroutine.mDone)
            {
                sCoroutines.Remove(coroutine);
            }
            return coroutine;
        }

        // A coroutine that waits for another one resumes in the same pass that other one ends in.
        private static void RunCoroutines(bool endOfFrame)
        {
            HashSet<Coroutine> resumed = new HashSet<Coroutine>();
            bool progressed = true;
            while (progressed)
            {
                progressed = false;
                foreach (Coroutine coroutine in sCoroutines.ToArray())
                {
                    if (coroutine.mDone)
                    {
                        sCoroutines.Remove(coroutine);
                        continue;
                    }
                    if (resumed.Contains(coroutine) || !coroutine.IsReady(endOfFrame))
                    {
                        continue;
                    }
                    resumed.Add(coroutine);
                    coroutine.Step();
                    if (coroutine.mDone)
                    {
                        sCoroutines.Remove(coroutine);
                        progressed = true;
                    }
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null || (object)routine.mOwner != (object)owner)
            {
                return;
            }
            routine.mDone = true;
            sCoroutines.Remove(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in sCoroutines.ToArray())
            {
                if ((object)coroutine.mOwner == (object)owner && coroutine.mRoutine == routine)
                {
                    StopCoroutine(owner, coroutine);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in sCoroutines.ToArray())
            {
                if ((object)coroutine.mOwner == (object)owner && coroutine.mMethodName == methodName)
                {
                    StopCoroutine(owner, coroutine);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            if ((object)owner == null)
            {
                return;
            }
            foreach (Coroutine coroutine in sCoroutines.ToArray())
            {
                if ((object)coroutine.mOwner == (object)owner)
                {
                    StopCoroutine(owner, coroutine);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            InvokeEntry entry = new InvokeEntry();
            entry.Owner = owner;
            entry.MethodName = methodName;
            entry.Time = Time.time + delay;
            entry.RepeatRate = repeatRate;
            sInvokes.Add(entry);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            sInvokes.RemoveAll(entry => (object)entry.Owner == (object)owner && (methodName == null || entry.MethodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return sInvokes.Exists(entry => (object)entry.Owner == (object)owner && (methodName == null || entry.MethodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(entry) || Time.time < entry.Time)
                {
                    continue;
                }
                if (entry.RepeatRate > 0f)
                {
                    entry.Time += entry.RepeatRate;
                }
                else
                {
                    sInvokes.Remove(entry);
                }
                ScriptMessages.Send(entry.Owner, entry.MethodName);
            }
        }

        // ---- scenes ----

        internal static AsyncOperation QueueSceneLoad(string name, LoadSceneMode mode)
        {
            SceneLoad load = new SceneLoad();
            load.Name = name;
            load.Mode = mode;
            load.Operation = new AsyncOperation();
            sSceneLoads.Add(load);
            return load.Operation;
        }

        private static void RunSceneLoads()
        {
            SceneLoad[] loads = sSceneLoads.ToArray();
            sSceneLoads.Clear();
            foreach (SceneLoad load in loads)
            {
                if (load.Mode == LoadSceneMode.Single)
                {
                    foreach (GameObject root in Roots)
                    {
                        if (!root.mDontDestroyOnLoad)
                        {
                            DestroyNow(root);
                        }
                    }
                }
                SceneManager.SceneLoaded(load.Name, load.Mode);
                load.Operation.SetDone();
            }
        }
    }
}
