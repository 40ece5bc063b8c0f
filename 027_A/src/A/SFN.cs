using System;
using System.Reflection;

namespace A
{
    /// <summary>Type handle of the product attribute, which ProductName looks for.</summary>
    internal static class SFN
    {
        internal static RuntimeTypeHandle I() { return typeof(AssemblyProductAttribute).TypeHandle; }
    }
}
