/*
 * Custom marshaler that converts a native ANSI string to a managed string and back, reporting a
 * native size of 256.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.Interop.Mac
{
    public sealed class IONameTMarshaler : ICustomMarshaler
    {
        private const int NativeSize = 256;
        private static IONameTMarshaler instance;

        public IONameTMarshaler (string cookie)
        {
        }

        /// <summary>
        /// Marshal.PtrToStringAnsi reads up to the first NUL byte and does not free the native
        /// data; when SVB.I rejects the pointer, the result is null.
        /// </summary>
        public object MarshalNativeToManaged (IntPtr pNativeData)
        {
            if (A.SVB.I (pNativeData, IntPtr.Zero))
            {
                string value = Marshal.PtrToStringAnsi (pNativeData);
                
                return value;
            }

            return null;
        }

        /// <summary>
        /// Null gives a null pointer; a string is copied into a NUL-terminated ANSI buffer, which
        /// CleanUpNativeData frees.
        /// </summary>
        public IntPtr MarshalManagedToNative (object managedObj)
        {
            string value = managedObj as string;
            if (value == null)
                return IntPtr.Zero;
            return Marshal.StringToCoTaskMemAnsi (value);
        }

        /// <summary>
        /// FreeCoTaskMem matches the allocation made by StringToCoTaskMemAnsi; the call is skipped
        /// when SVB.I rejects the pointer.
        /// </summary>
        public void CleanUpNativeData (IntPtr pNativeData)
        {
            if (A.SVB.I (pNativeData, IntPtr.Zero))
                Marshal.FreeCoTaskMem (pNativeData);
        }

        /// <summary>
        /// Managed strings need no cleanup, so nothing is done.
        /// </summary>
        public void CleanUpManagedData (Object managedObj)
        {
        }

        public int GetNativeDataSize ()
        {
            return NativeSize;
        }

        /// <summary>
        /// The runtime obtains the marshaler through this static method; the first instance is kept
        /// and returned for every later cookie, which the constructor ignores anyway.
        /// </summary>
        public static ICustomMarshaler GetInstance (string cookie)
        {
            if (instance == null)
                instance = new IONameTMarshaler (cookie);

            return instance;
        }
    }
}
