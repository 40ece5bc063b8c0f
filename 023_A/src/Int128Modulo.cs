/*
 * Returns left modulo right using NSInt128's % operator; the aliased casts name the same type, so
 * they have no effect on the operands.
 */
using ZALRELIN.Serialization;
using NSInt128 = ZALRELIN.Serialization.NSInt128;

namespace A
{
    internal sealed class Int128Modulo
    {
        internal static ZALRELIN.Serialization.NSInt128 Apply(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return (ZALRELIN.Serialization.NSInt128)((NSInt128)left % (NSInt128)right);
        }
    }
}
