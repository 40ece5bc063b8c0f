/*
 * Overwrites the caller's DateTime through the ref parameter with default, which equals
 * DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DateTimeReset
    {
        internal static void Clear(ref DateTime value)
        {
            value = default;
        }
    }
}
