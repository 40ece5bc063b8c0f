using System.Reflection;

namespace A
{
    /// <summary>Casts a found attribute to the product attribute.</summary>
    internal static class XFN
    {
        internal static AssemblyProductAttribute I(object value) { return (AssemblyProductAttribute)value; }
    }
}
