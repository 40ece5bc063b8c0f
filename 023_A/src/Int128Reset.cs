/*
 * Overwrites the caller's NSInt128 through the ref parameter with default(NSInt128).
 */
using A;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128Reset
    {
        internal static void Clear(ref ZALRELIN.Serialization.NSInt128 value)
        {
            value = default;
        }
    }
}
