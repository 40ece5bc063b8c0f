/*
 * Holds one shared object reference in a static field; it is null until assigned.
 */
namespace A
{
    internal sealed class ObjectField
    {
        internal static object Value;
    }
}
