using System.Reflection;

namespace A
{
    /// <summary>Casts a found attribute to the company attribute.</summary>
    internal static class IFN
    {
        internal static AssemblyCompanyAttribute I(object value) { return (AssemblyCompanyAttribute)value; }
    }
}
