/*
 * Returns the RuntimeTypeHandle of NSReference, aliased here as YRX, taken from typeof.
 */
using YRX = ZALRELIN.Serialization.NSReference;
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class YRXTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(YRX).TypeHandle;
        }
    }
}
