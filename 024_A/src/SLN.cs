using System.Drawing;

namespace A
{
    /// <summary>
    /// The cloned object as an Icon.
    /// </summary>
    internal static class SLN
    {
        internal static Icon I(object value) { return (Icon)value; }
    }
}
