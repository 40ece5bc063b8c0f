using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The native SYSTEM_INFO structure that GetNativeSystemInfo fills; LL is the page size.
    /// Field order and sizes follow the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GEN
    {
        public ushort ProcessorArchitecture;
        public ushort Reserved;
        public int LL;
        public IntPtr MinimumApplicationAddress;
        public IntPtr MaximumApplicationAddress;
        public UIntPtr ActiveProcessorMask;
        public uint NumberOfProcessors;
        public uint ProcessorType;
        public uint AllocationGranularity;
        public ushort ProcessorLevel;
        public ushort ProcessorRevision;
    }
}
