using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The binding's own message sends to the Objective-C runtime (libobjc, a Mac's), one entry a
    /// signature that RegisterCtl uses; the Z, LL, bo and bq forms send to the superclass
    /// (objc_msgSendSuper, given the receiver/superclass pair of SuperHandle). a is the binding's
    /// assembly, which a managed subclass of a bound class is not in.
    /// </summary>
    internal static class UWX
    {
        private const string ObjC = "/usr/lib/libobjc.dylib";

        internal static readonly Assembly a = typeof(UWX).Assembly;

        [DllImport(ObjC, EntryPoint = "objc_msgSend")]
        internal static extern IntPtr I(IntPtr receiver, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSendSuper")]
        internal static extern IntPtr Z(IntPtr superPair, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSend")]
        internal static extern void I(IntPtr receiver, IntPtr selector, bool value);

        [DllImport(ObjC, EntryPoint = "objc_msgSendSuper")]
        internal static extern void Z(IntPtr superPair, IntPtr selector, bool value);

        [DllImport(ObjC, EntryPoint = "objc_msgSend")]
        internal static extern bool DL(IntPtr receiver, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSendSuper")]
        internal static extern bool LL(IntPtr superPair, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSend")]
        internal static extern void bm(IntPtr receiver, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSendSuper")]
        internal static extern void bo(IntPtr superPair, IntPtr selector);

        [DllImport(ObjC, EntryPoint = "objc_msgSend")]
        internal static extern void bp(IntPtr receiver, IntPtr selector, IntPtr argument);

        [DllImport(ObjC, EntryPoint = "objc_msgSendSuper")]
        internal static extern void bq(IntPtr superPair, IntPtr selector, IntPtr argument);
    }
}
