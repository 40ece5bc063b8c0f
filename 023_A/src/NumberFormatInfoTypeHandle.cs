/*
 * Returns the RuntimeTypeHandle of System.Globalization.NumberFormatInfo, taken from typeof; the
 * System.Security.Policy import plays no part.
 */
using System;
using System.Globalization;
using System.Security.Policy;
using System.Xml.Serialization;

namespace A
{
    internal sealed class NumberFormatInfoTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NumberFormatInfo).TypeHandle;
        }
    }
}
