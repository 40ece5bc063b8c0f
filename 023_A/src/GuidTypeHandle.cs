/*
 * Returns the RuntimeTypeHandle of System.Guid, taken from typeof.
 */
using A;
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class GuidTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(Guid).TypeHandle;
        }
    }
}
