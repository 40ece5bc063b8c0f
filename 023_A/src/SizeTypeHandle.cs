/*
 * Returns the RuntimeTypeHandle of System.Drawing.Size, the struct imported here, taken from
 * typeof.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace A
{
    internal sealed class SizeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(Size).TypeHandle;
        }
    }
}
