using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZALRELIN.Common {
    /// <summary>
    /// The managed-to-native half of the marshaler (Trace.cs holds the rest): a string becomes
    /// a null-terminated UTF-8 copy in CoTaskMem memory, which CleanUpNativeData frees.
    /// </summary>
    public sealed partial class UTF8Marshaler {
        public IntPtr MarshalManagedToNative(object managedObj) {
            string text = managedObj as string;
            if (text == null)
                return IntPtr.Zero;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            IntPtr native = Marshal.AllocCoTaskMem(bytes.Length + 1);
            Marshal.Copy(bytes, 0, native, bytes.Length);
            Marshal.WriteByte(native, bytes.Length, 0);
            return native;
        }
    }
}
