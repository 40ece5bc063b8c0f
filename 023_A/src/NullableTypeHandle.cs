/*
 * Returns the handle of the open generic definition Nullable<>, not of any closed Nullable<T>.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class NullableTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(Nullable<>).TypeHandle;
        }
    }
}
