/*
 * Allocates a zeroed byte array of the given length; a negative length throws OverflowException.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ByteArrayFactory
    {
        internal static byte[] Create(int length)
        {
            return new byte[length];
        }
    }
}
