using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Shell calls for a file type's name and icon (Windows only).
    /// </summary>
    internal static class ACX
    {
        /// <summary>
        /// SHFILEINFO: I is the icon handle, Z the type name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct JCX
        {
            public IntPtr I;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string Z;
        }

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        internal static extern IntPtr I(string path, uint fileAttributes, ref JCX info, uint infoSize, uint flags);

        [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        internal static extern int I(IntPtr icon);
    }
}
