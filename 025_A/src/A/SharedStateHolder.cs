/*
 * Holds one process-wide TON reference in a static field, which stays null until code assigns it.
 */
using ZALRELIN_Device;

namespace A
{
    internal sealed class SharedStateHolder
    {
        internal static TON Instance;
    }
}
