// Stand-in for UnityEngine.SerializeField (marks a non-public field as saved with the object; the stand-in's Instantiate and placeholders honour it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
