using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The CoreFoundation run loop (a Mac's) that the device watcher's notifications run on:
    /// QL the current loop, I/Z add and remove a source in a mode, Z() runs the current loop until
    /// VL stops it.
    /// </summary>
    internal static class UYW
    {
        private const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        private const uint Utf8Encoding = 0x08000100;

        [DllImport(CoreFoundation, EntryPoint = "CFRunLoopGetCurrent")]
        internal static extern IntPtr QL();

        [DllImport(CoreFoundation, EntryPoint = "CFRunLoopRun")]
        internal static extern void Z();

        [DllImport(CoreFoundation, EntryPoint = "CFRunLoopStop")]
        internal static extern void VL(IntPtr runLoop);

        [DllImport(CoreFoundation)]
        private static extern void CFRunLoopAddSource(IntPtr runLoop, IntPtr source, IntPtr mode);

        [DllImport(CoreFoundation)]
        private static extern void CFRunLoopRemoveSource(IntPtr runLoop, IntPtr source, IntPtr mode);

        [DllImport(CoreFoundation)]
        private static extern IntPtr CFStringCreateWithCString(IntPtr allocator, string text, uint encoding);

        internal static void I(IntPtr runLoop, IntPtr source, string mode)
        {
            CFRunLoopAddSource(runLoop, source, CFStringCreateWithCString(IntPtr.Zero, mode, Utf8Encoding));
        }

        internal static void Z(IntPtr runLoop, IntPtr source, string mode)
        {
            CFRunLoopRemoveSource(runLoop, source, CFStringCreateWithCString(IntPtr.Zero, mode, Utf8Encoding));
        }
    }
}
