/*
 * Returns left minus right using NSInt128's subtraction operator; NSInt128 resolves through the
 * ZALRELIN.Serialization using directive.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128Subtraction
    {
        internal static ZALRELIN.Serialization.NSInt128 Subtract(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return (ZALRELIN.Serialization.NSInt128)((NSInt128)left - (NSInt128)right);
        }
    }
}
