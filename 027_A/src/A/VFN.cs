using System;
using System.Reflection;

namespace A
{
    /// <summary>Type handle of the informational version attribute, which ProductVersion looks for.</summary>
    internal static class VFN
    {
        internal static RuntimeTypeHandle I() { return typeof(AssemblyInformationalVersionAttribute).TypeHandle; }
    }
}
