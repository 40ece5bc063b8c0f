using System.Reflection;

namespace A
{
    /// <summary>Casts a found attribute to the informational version attribute.</summary>
    internal static class PFN
    {
        internal static AssemblyInformationalVersionAttribute I(object value) { return (AssemblyInformationalVersionAttribute)value; }
    }
}
