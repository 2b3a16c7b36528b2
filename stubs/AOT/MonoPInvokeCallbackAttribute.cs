// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute, which marks a static method that
// native code calls back. Here nothing native calls it; the attribute only has to exist.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
