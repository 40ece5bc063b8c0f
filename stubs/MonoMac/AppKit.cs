// Stand-in for MonoMac's AppKit binding (MonoMac.dll, served by no registry): the window type that
// 022_A's registration window binding hands on.
using System;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
    public class NSWindow : NSObject
    {
        public NSWindow(IntPtr handle) : base(handle)
        {
        }
    }
}
