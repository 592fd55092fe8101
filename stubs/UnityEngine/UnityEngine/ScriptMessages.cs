// Stand-in for Unity's script messaging: finds and calls methods such as Awake, Update or an Invoke target by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptMessages
    {
        private static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            MethodInfo method;
            lock (sMethods)
            {
                if (sMethods.TryGetValue(key, out method))
                {
                    return method;
                }
            }
            for (Type current = type; current != null && current != typeof(Component); current = current.BaseType)
            {
                foreach (MethodInfo candidate in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length == parameterCount && !candidate.ContainsGenericParameters)
                    {
                        method = candidate;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            lock (sMethods)
            {
                sMethods[key] = method;
            }
            return method;
        }

        // Calls the named parameterless method when the behaviour has one; exceptions are logged as Unity does.
        internal static object Send(Behaviour target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            if (method == null)
            {
                return null;
            }
            return Call(target, method, null);
        }

        // Calls the named method, with the arguments or with none, on the nearest script of the object or its parents that has it.
        internal static void SendUpwards(GameObject gameObject, string name, object[] arguments)
        {
            for (Transform current = gameObject.transform; current != null; current = current.parent)
            {
                foreach (MonoBehaviour script in current.GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = Find(script.GetType(), name, arguments.Length) ?? Find(script.GetType(), name, 0);
                    if (method != null)
                    {
                        Call(script, method, method.GetParameters().Length == 0 ? null : arguments);
                        // Stops at the first script found, where Unity's SendMessageUpwards calls
                        // every script on the object and on each parent.
                        return;
                    }
                }
            }
            Debug.LogError("No script above '" + gameObject.name + "' has the method '" + name + "' its event calls");
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name, value == null ? 0 : 1);
            if (method == null && value == null)
            {
                method = Find(target.GetType(), name, 1);
            }
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { value };
            return Call(target, method, arguments) as IEnumerator;
        }

        private static object Call(Behaviour target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
