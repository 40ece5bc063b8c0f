using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A CoreFoundation UUID (CFUUIDRef, a Mac's): the static Z makes the constant UUID of sixteen
    /// bytes, the instance Z gives its bytes by value; the reference itself is the base's Z.
    /// </summary>
    internal class SEW : OEW
    {
        private const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        [DllImport(CoreFoundation)]
        private static extern IntPtr CFUUIDGetConstantUUIDWithBytes(IntPtr allocator, byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7, byte b8, byte b9, byte b10, byte b11, byte b12, byte b13, byte b14, byte b15);

        [DllImport(CoreFoundation)]
        private static extern XEW CFUUIDGetUUIDBytes(IntPtr uuid);

        private SEW(IntPtr handle) : base(handle)
        {
        }

        internal static SEW Z(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7, byte b8, byte b9, byte b10, byte b11, byte b12, byte b13, byte b14, byte b15)
        {
            return new SEW(CFUUIDGetConstantUUIDWithBytes(IntPtr.Zero, b0, b1, b2, b3, b4, b5, b6, b7, b8, b9, b10, b11, b12, b13, b14, b15));
        }

        internal XEW Z()
        {
            return CFUUIDGetUUIDBytes(((OEW)this).Z);
        }
    }
}
