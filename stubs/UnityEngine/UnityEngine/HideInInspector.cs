// Stand-in for UnityEngine.HideInInspector (a field the editor does not show, so no prefab wires it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
