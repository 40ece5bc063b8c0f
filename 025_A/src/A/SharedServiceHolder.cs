/*
 * Holds one process-wide XJN reference in a static field, which stays null until code assigns it.
 */
namespace A
{
    internal sealed class SharedServiceHolder
    {
        internal static XJN Instance;
    }
}
