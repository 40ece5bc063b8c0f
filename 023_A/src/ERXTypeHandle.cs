/*
 * Returns the RuntimeTypeHandle of NSArray, aliased here as ERX, taken from typeof.
 */
using ERX = ZALRELIN.Serialization.NSArray;
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ERXTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ERX).TypeHandle;
        }
    }
}
