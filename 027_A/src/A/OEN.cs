using System;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
    /// <summary>
    /// The Win32 calls of ApplicationHelper's message loop and of its path lookups (user32 and
    /// kernel32; reached only when JEN.LL says the system is Windows).
    /// </summary>
    internal static class OEN
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int pt_x;
            public int pt_y;
        }

        /// <summary>A null window handle: the calls then work on the thread's messages.</summary>
        internal static readonly HandleRef az = new HandleRef(null, IntPtr.Zero);

        [DllImport("user32.dll", EntryPoint = "PostThreadMessage")]
        internal static extern bool I(int threadId, int message, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PeekMessage")]
        internal static extern bool I(ref MSG msg, HandleRef hwnd, int filterMin, int filterMax, int remove);

        [DllImport("user32.dll", EntryPoint = "IsWindowUnicode")]
        internal static extern bool I(HandleRef hwnd);

        [DllImport("user32.dll", EntryPoint = "GetMessageW", CharSet = CharSet.Unicode)]
        internal static extern bool DL(ref MSG msg, HandleRef hwnd, int filterMin, int filterMax);

        [DllImport("user32.dll", EntryPoint = "GetMessageA", CharSet = CharSet.Ansi)]
        internal static extern bool Z(ref MSG msg, HandleRef hwnd, int filterMin, int filterMax);

        [DllImport("user32.dll", EntryPoint = "TranslateMessage")]
        internal static extern bool I(ref MSG msg);

        [DllImport("user32.dll", EntryPoint = "DispatchMessageW", CharSet = CharSet.Unicode)]
        internal static extern IntPtr DL(ref MSG msg);

        [DllImport("user32.dll", EntryPoint = "DispatchMessageA", CharSet = CharSet.Ansi)]
        internal static extern IntPtr Z(ref MSG msg);

        [DllImport("user32.dll", EntryPoint = "WaitMessage")]
        internal static extern bool I();

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        internal static extern int es();

        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", CharSet = CharSet.Auto)]
        internal static extern int I(HandleRef module, StringBuilder fileName, int size);
    }
}
