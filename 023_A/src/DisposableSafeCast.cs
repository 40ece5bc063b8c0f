/*
 * Tries to view an object as IDisposable with "as"; a non-disposable object or null gives null.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DisposableSafeCast
    {
        internal static IDisposable From(object value)
        {
            return value as IDisposable;
        }
    }
}
