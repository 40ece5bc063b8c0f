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
        /// Returns null for a null pointer; otherwise reads the pointer as a NUL-terminated ANSI
        /// string.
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

        public void CleanUpNativeData (IntPtr pNativeData)
        {
            if (A.SVB.I (pNativeData, IntPtr.Zero))
                Marshal.FreeCoTaskMem (pNativeData);
        }

        public void CleanUpManagedData (Object managedObj)
        {
        }

        /// <summary>
        /// Reports 256 bytes as the native buffer size used for IOKit name strings.
        /// </summary>
        public int GetNativeDataSize ()
        {
            return NativeSize;
        }

        /// <summary>
        /// Lazy singleton without locking; concurrent first calls may create separate instances,
        /// which is harmless because the class holds no state.
        /// </summary>
        public static ICustomMarshaler GetInstance (string cookie)
        {
            if (instance == null)
                instance = new IONameTMarshaler (cookie);

            return instance;
        }
    }
}
