// Stand-in for Unity's Instantiate: clones an object hierarchy with its components' serialized fields, remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        private static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null)
            {
                sourceObject = sourceComponent.mGameObject;
            }
            if ((object)sourceObject == null)
            {
                // The copy shares every reference-type field with the original, such as a
                // Material's property dictionaries, so a change through one shows in the other;
                // Unity's copy is independent.
                Object copy = (Object)sMemberwiseClone.Invoke(original, null);
                copy.AssignNewInstanceId();
                copy.mDestroyPending = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            GameObject clone = CloneObject(sourceObject, map);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = pair.Key as Component;
                if ((object)from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Transform sourceTransform = sourceObject.mTransform;
            if (!setPose && ((object)parent == null || worldSpace) && (object)sourceTransform.mParent != null)
            {
                // The copy of a child starts where the original is in the world.
                clone.mTransform.position = sourceTransform.position;
                clone.mTransform.rotation = sourceTransform.rotation;
            }
            if ((object)parent != null)
            {
                Engine.SetParent(clone.mTransform, parent, worldSpace && !setPose);
            }
            if (setPose)
            {
                clone.mTransform.position = position;
                clone.mTransform.rotation = rotation;
            }
            Engine.RefreshHierarchy(clone);
            if ((object)sourceComponent != null)
            {
                return (Object)map[sourceComponent];
            }
            return clone;
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            Transform sourceTransform = source.mTransform;
            GameObject clone = new GameObject(source.name, false, sourceTransform is RectTransform);
            clone.mActiveSelf = source.mActiveSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.mIsPlaceholder = source.mIsPlaceholder;
            clone.mChildrenListed = source.mChildrenListed;
            map[source] = clone;
            Transform cloneTransform = clone.mTransform;
            map[sourceTransform] = cloneTransform;
            CopyTransform(sourceTransform, cloneTransform);
            foreach (Component component in source.mComponents)
            {
                if (component is Transform || component.mIsDestroyed)
                {
                    continue;
                }
                Component copy = Engine.AddComponent(clone, component.GetType(), false);
                if ((object)copy != null)
                {
                    map[component] = copy;
                }
            }
            foreach (Transform child in sourceTransform.mChildren)
            {
                GameObject childClone = CloneObject(child.mGameObject, map);
                childClone.mTransform.mParent = cloneTransform;
                cloneTransform.mChildren.Add(childClone.mTransform);
                Engine.DetachRoot(childClone);
            }
            return clone;
        }

        // Copies the transform's own values (position, rotation, scale, rectangle), not its hierarchy.
        private static void CopyTransform(Transform source, Transform target)
        {
            target.mLocalPosition = source.mLocalPosition;
            target.mLocalRotation = source.mLocalRotation;
            target.mLocalScale = source.mLocalScale;
            if (source is RectTransform && target is RectTransform)
            {
                foreach (FieldInfo field in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(target, field.GetValue(source));
                }
            }
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            Behaviour sourceBehaviour = source as Behaviour;
            if ((object)sourceBehaviour != null)
            {
                ((Behaviour)target).mEnabled = sourceBehaviour.mEnabled;
            }
            Assembly engineAssembly = typeof(Component).Assembly;
            for (Type current = source.GetType(); current != typeof(MonoBehaviour) && current != typeof(Behaviour) && current != typeof(Component); current = current.BaseType)
            {
                bool engineType = current.Assembly == engineAssembly;
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && !PrefabContent.IsSerialized(field))
                    {
                        continue;
                    }
                    object value = field.GetValue(source);
                    object copy = CopyValue(value, map);
                    // A class-typed field, such as a serializable nested object, is not copied by
                    // value here. The clone keeps the instance its own initializer made, with only
                    // UnityEvent persistent calls carried over, or it gets the source's very
                    // instance if it made none. Unity gives the clone its own copy of the values.
                    if (copy == value && value != null && !(value is Object) && !(value is string) && !field.FieldType.IsValueType && field.GetValue(target) != null)
                    {
                        // An object the new component made for itself (an event, a helper) stays its own.
                        UnityEngine.Events.UnityEventBase unityEvent = value as UnityEngine.Events.UnityEventBase;
                        if (unityEvent != null)
                        {
                            ((UnityEngine.Events.UnityEventBase)field.GetValue(target)).CopyPersistentCalls(unityEvent, target);
                        }
                        continue;
                    }
                    field.SetValue(target, copy);
                }
            }
        }

        /// <summary>
        /// Only Object references, one-dimensional arrays and List&lt;T&gt; are rebuilt; structs
        /// and other class values come back as they are, so references inside them still point into
        /// the source hierarchy, whereas Unity remaps references and copies values at any depth.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object engineObject = value as Object;
            if ((object)engineObject != null)
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : engineObject;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            return value;
        }
    }
}
