// Stand-in for the SendMessage calls the LoopScrollRect plug-in makes to its cells: calls the named method on each script of the cell.
using System;
using System.Reflection;

namespace UnityEngine.UI
{
    /// <summary>
    /// For each script, searches its classes up to MonoBehaviour for a method of that name taking
    /// no parameters (null argument) or one. It calls the first match and logs any exception the
    /// method throws.
    /// </summary>
    internal static class CellMessages
    {
        // Like SendMessage with DontRequireReceiver: scripts without the method are skipped.
        internal static void Send(GameObject target, string methodName, object argument)
        {
            int parameterCount = argument == null ? 0 : 1;
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Find(script.GetType(), methodName, parameterCount);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(script, parameterCount == 0 ? null : new object[] { argument });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
