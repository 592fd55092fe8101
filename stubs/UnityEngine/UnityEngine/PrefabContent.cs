// Stand-in for prefab contents that were not written: placeholder objects that grow the children and components their users ask for, and the serializer's defaults of new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabContent
    {
        // Fields of a placeholder component wire placeholder children, whose components wire their own; this bounds the nesting.
        private const int MaxWiringDepth = 4;

        private static int sWiringDepth;

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                && type != typeof(Transform) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        internal static GameObject CreateTemplate(string name)
        {
            GameObject template = new GameObject(name, true, true);
            template.mIsPlaceholder = true;
            return template;
        }

        // Each line of a prefab's script list: [child/path:] Namespace.ScriptType [field=value ...], where a list field takes
        // value,value..., an object or component field the path of an object in the prefab, and field.field=value sets a field
        // of the object a field holds (made when it holds none); an event field wired as event>Method calls that method of the
        // nearest script on the object or above it (a persistent listener); or [child/path:] inactive (the object starts
        // inactive); or [child/path:] children=name,name... (the object holds just these children, none when the list is empty,
        // so a Find of any other gives null). '#' starts a comment.
        internal static void AddScripts(GameObject prefab, string[] lines)
        {
            foreach (string line in lines)
            {
                string entry = line.Trim();
                if (entry.Length == 0 || entry[0] == '#')
                {
                    continue;
                }
                GameObject target = prefab;
                int colon = entry.IndexOf(':');
                if (colon >= 0)
                {
                    target = prefab.transform.Find(entry.Substring(0, colon).Trim()).gameObject;
                    entry = entry.Substring(colon + 1).Trim();
                }
                string[] parts = entry.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "inactive")
                {
                    target.SetActive(false);
                    continue;
                }
                if (parts[0].StartsWith("children=", StringComparison.Ordinal))
                {
                    foreach (string child in parts[0].Substring("children=".Length).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        FindOrCreateChild(target.mTransform, child);
                    }
                    target.mChildrenListed = true;
                    continue;
                }
                Component script = target.AddComponent(FindType(parts[0]));
                for (int i = 1; i < parts.Length; i++)
                {
                    int arrow = parts[i].IndexOf('>');
                    if (arrow > 0 && parts[i].IndexOf('=') < 0)
                    {
                        UnityEventBase unityEvent = (UnityEventBase)(script.GetType().GetField(parts[i].Substring(0, arrow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(script)
                            ?? script.GetType().GetProperty(parts[i].Substring(0, arrow)).GetValue(script));
                        unityEvent.AddPersistentCall(script, parts[i].Substring(arrow + 1));
                        continue;
                    }
                    int equals = parts[i].IndexOf('=');
                    string name = parts[i].Substring(0, equals);
                    string value = parts[i].Substring(equals + 1);
                    object owner = script;
                    int dot = name.IndexOf('.');
                    if (dot > 0)
                    {
                        FieldInfo outer = script.GetType().GetField(name.Substring(0, dot), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        owner = outer.GetValue(script) ?? Activator.CreateInstance(outer.FieldType);
                        outer.SetValue(script, owner);
                        name = name.Substring(dot + 1);
                    }
                    FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field != null)
                    {
                        field.SetValue(owner, ParseValue(value, field.FieldType, prefab));
                        continue;
                    }
                    PropertyInfo property = owner.GetType().GetProperty(name);
                    property.SetValue(owner, ParseValue(value, property.PropertyType, prefab));
                }
            }
        }

        private static object ParseValue(string value, Type type, GameObject prefab)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Transform found = prefab.transform.Find(value);
                return type == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(type);
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element == null)
            {
                return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            string[] items = value.Split(',');
            Array array = Array.CreateInstance(element, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                array.SetValue(ParseValue(items[i], element, prefab), i);
            }
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }

        private static Type FindType(string fullName)
        {
            Type type = FindLoadedType(fullName);
            if (type == null)
            {
                throw new TypeLoadException("A prefab names a script that is not built: " + fullName);
            }
            return type;
        }

        // The type of that full name in any loaded assembly, or null.
        internal static Type FindLoadedType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        internal static GameObject CreateChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, false, true);
            child.mIsPlaceholder = true;
            Engine.SetParent(child.mTransform, parent, false);
            return child;
        }

        private static GameObject FindOrCreateChild(Transform parent, string name)
        {
            foreach (Transform child in parent.mChildren)
            {
                if (child.mGameObject.name == name)
                {
                    return child.mGameObject;
                }
            }
            return CreateChild(parent, name);
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        // Gives a new project component what Unity's serializer gives it (empty strings, arrays and lists, new serializable objects) and, on a placeholder, the children its fields would have been wired to.
        internal static void Deserialize(Component component)
        {
            Type type = component.GetType();
            if (type.Assembly == typeof(Component).Assembly)
            {
                return;
            }
            FillDefaults(component, type, component.mGameObject, 0);
        }

        private static void FillDefaults(object target, Type type, GameObject gameObject, int depth)
        {
            for (Type current = type; current != null && current != typeof(object) && current.Assembly != typeof(Component).Assembly; current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = DefaultValue(field.FieldType, depth);
                    // Unity's serializer leaves an unassigned object or component field of a new
                    // component null. On a placeholder object, this stub instead fills such a
                    // field unless it is hidden from the inspector. A project script type takes a
                    // matching component found on this object or on a placeholder above it.
                    // Otherwise the field gets a child named after the field, made if absent. That
                    // child, or its component of the field's type, is what the field gets.
                    if (value == null && gameObject != null && gameObject.mIsPlaceholder && !field.IsDefined(typeof(HideInInspector), false))
                    {
                        value = WiredValue(gameObject, field.Name, field.FieldType);
                    }
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object DefaultValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (depth < MaxWiringDepth && IsSerializableClass(type))
            {
                object value = Activator.CreateInstance(type, true);
                FillDefaults(value, type, null, depth + 1);
                return value;
            }
            return null;
        }

        // Plain classes Unity's serializer stores in a field: the engine's curves, offsets and events, the LoopScrollRect plug-in's prefab source, and the project's [Serializable] ones.
        private static bool IsSerializableClass(Type type)
        {
            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return false;
            }
            if (type.Assembly == typeof(Component).Assembly)
            {
                return type == typeof(AnimationCurve) || type == typeof(RectOffset) || type == typeof(UI.LoopScrollPrefabSource) || type.Namespace == "UnityEngine.Events";
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        private static object WiredValue(GameObject gameObject, string name, Type type)
        {
            if (type != typeof(GameObject) && type != typeof(Transform) && type != typeof(RectTransform) && !CanAdd(type))
            {
                return null;
            }
            if (sWiringDepth >= MaxWiringDepth)
            {
                return null;
            }
            if (type.Assembly != typeof(Component).Assembly)
            {
                // Within the prefab, a project script field is wired to such a script above it when there is one (a back-reference).
                for (Transform current = gameObject.mTransform; (object)current != null && current.mGameObject.mIsPlaceholder; current = current.mParent)
                {
                    Component existing = Engine.FindOwnComponent(current.mGameObject, type);
                    if ((object)existing != null)
                    {
                        return existing;
                    }
                }
            }
            sWiringDepth++;
            try
            {
                GameObject child = FindOrCreateChild(gameObject.mTransform, name);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                return child.GetComponent(type);
            }
            finally
            {
                sWiringDepth--;
            }
        }
    }
}
