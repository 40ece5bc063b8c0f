using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace A {
    /// <summary>Factory class to create wrappers / pointers to COM objects</summary>
    internal static class FCV
    {
        /// <summary>
        /// Maps an interface Type to the class GUID used to create its object. Only the three types
        /// registered below can be created.
        /// </summary>
        static Hashtable classIds;

        [DllImport("iMobileDevice.dll", EntryPoint = "CreateMobileDevMgr", ExactSpelling = true)]
        private static extern int CreateMobileDevMgr([MarshalAs(UnmanagedType.LPStruct)]Guid classId, out IntPtr instance);

        static FCV()
        {
            classIds = new Hashtable();
            classIds.Add(Type.GetTypeFromHandle(XVO.I()), ClassGuids.First);
            classIds.Add(Type.GetTypeFromHandle(NVO.I()), ClassGuids.Second);
            classIds.Add(Type.GetTypeFromHandle(IVO.I()), ClassGuids.Third);
        }

        private static class ClassGuids
        {
            public static readonly Guid First = new Guid(UBO.I(265));
            public static readonly Guid Second = new Guid(UBO.I(342));
            public static readonly Guid Third = new Guid(UBO.I(415));
        }

        #region Public members

        /// <summary>Create a type that wraps the given COM interface</summary>
        /// <param name="interfaceType">IInterface type to wrap</param>
        /// <returns>Wrapper object implementing the interface</returns>
        /// <remarks>This method is synchronous</remarks>
		public static object I(System.Type interfaceType)
        {
            if (classIds.ContainsKey(interfaceType))
            {
                object wrapper;
                // A nonzero HRESULT, or an unregistered type, gives null instead of an exception.
                if (CreateInstance((Guid)classIds[interfaceType], out wrapper) == 0)
                    return wrapper;
            }
            return null;
        }

        /// <summary>Create a pointer to the COM object wrapping the given interface</summary>
        /// <param name="interfaceType">IInterface type to wrap</param>
        /// <returns>Pointer to wrapper object</returns>
        /// <remarks>This method is synchronous</remarks>
		public static System.IntPtr vm(System.Type interfaceType)
        {
            if (classIds.ContainsKey(interfaceType))
            {
                IntPtr pointer;
                if (CreateMobileDevMgr((Guid)classIds[interfaceType], out pointer) == 0)
                    return pointer;
            }
            return IntPtr.Zero;
        }
        #endregion

        #region Private members

        /// <summary>Create an instance of the given COM class</summary>
        /// <param name="guid">Guid of the COM class to instantiate</param>
        /// <param name="obj">Newly created object</param>
        /// <returns>0 on success, standard HRESULT on error</returns>
        private static int CreateInstance(Guid guid, out object obj)
        {
            IntPtr pUnk;
            int hr = CreateMobileDevMgr(guid, out pUnk);
            if (hr == 0)
            {
                // The runtime wrapper takes its own reference, so the pointer returned by the
                // factory is released right away to avoid leaking one reference.
                obj = Marshal.GetObjectForIUnknown(pUnk);
                Marshal.Release(pUnk);
            }
            else
                obj = null;
            return hr;
        }

        #endregion
    }
}
