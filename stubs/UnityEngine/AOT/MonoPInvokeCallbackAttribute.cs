// Stand-in for AOT.MonoPInvokeCallbackAttribute (marks a static method native code calls back; Unity's AOT compilers keep it, .NET needs nothing).
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
