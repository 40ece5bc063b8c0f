using System;
using System.Reflection;

namespace A
{
    /// <summary>Type handle of the company attribute, which CompanyName looks for.</summary>
    internal static class NFN
    {
        internal static RuntimeTypeHandle I() { return typeof(AssemblyCompanyAttribute).TypeHandle; }
    }
}
