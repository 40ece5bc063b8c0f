// Stand-in for MonoMac's ObjCRuntime (MonoMac.dll, served by no registry): selectors, classes and
// object wrappers as 022_A's binding calls them, over the Objective-C runtime library (libobjc),
// which only a Mac has.
using System;
using System.Runtime.InteropServices;
using MonoMac.Foundation;

namespace MonoMac.ObjCRuntime
{
    public static class Selector
    {
        public static readonly IntPtr Init = GetHandle("init");

        public static IntPtr GetHandle(string name)
        {
            return Runtime.sel_registerName(name);
        }
    }

    public static class Class
    {
        public static IntPtr GetHandle(string name)
        {
            return Runtime.objc_getClass(name);
        }
    }

    public static class Runtime
    {
        private const string ObjC = "/usr/lib/libobjc.dylib";

        [DllImport(ObjC)]
        internal static extern IntPtr sel_registerName(string name);

        [DllImport(ObjC)]
        internal static extern IntPtr objc_getClass(string name);

        [DllImport(ObjC)]
        internal static extern IntPtr objc_msgSend(IntPtr receiver, IntPtr selector);

        /// <summary>A wrapper of the native object, or null for nil.</summary>
        public static NSObject GetNSObject(IntPtr handle)
        {
            return handle == IntPtr.Zero ? null : new NSObject(handle);
        }

        public static T GetNSObject<T>(IntPtr handle) where T : NSObject
        {
            return handle == IntPtr.Zero ? null : (T)Activator.CreateInstance(typeof(T), handle);
        }
    }
}
