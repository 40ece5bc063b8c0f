/*
 * Returns the RuntimeTypeHandle of NSDictionary, aliased here as FRX, taken from typeof.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FRXTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(FRX).TypeHandle;
        }
    }
}
