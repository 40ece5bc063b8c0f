/*
 * Applies NSInt128's own less-than operator; the casts to the local NSInt128 alias name the same
 * type, so they change no value.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    using NSInt128 = ZALRELIN.Serialization.NSInt128;

    internal sealed class Int128LessThan
    {
        internal static bool Compare(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return (NSInt128)left < (NSInt128)right;
        }
    }
}
