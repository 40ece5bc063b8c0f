/*
 * Holds one shared MemberInfo in a static field; it is null until assigned.
 */
using System.Reflection;

namespace A
{
    internal sealed class MemberInfoField
    {
        internal static MemberInfo Value;
    }
}
