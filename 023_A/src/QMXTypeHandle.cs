/*
 * Returns the RuntimeTypeHandle of the QMX type, taken from typeof.
 */
using A;
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class QMXTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(QMX).TypeHandle;
        }
    }
}
