using System;

namespace A
{
    /// <summary>
    /// The Guid conversions that the camera roll code (Photos_sqlite) calls: a 16-byte UUID blob to
    /// a Guid, and a Guid to the upper-case text form that Photos.sqlite keeps in its ZUUID column.
    /// </summary>
    internal static class ZSK
    {
        internal static Guid I(byte[] value)
        {
            return new Guid(value);
        }

        internal static string I(Guid value)
        {
            return value.ToString().ToUpperInvariant();
        }
    }
}
