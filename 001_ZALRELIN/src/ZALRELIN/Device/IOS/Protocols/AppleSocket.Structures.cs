namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed-size sends and reads of a marshalled record that the AFC client calls (its
    /// headers and packets): the record's bytes as laid out in memory, over FixSizeSend and
    /// FixSizeReceive. A read copies what arrived into the record and returns the count.
    /// </summary>
    public partial class AppleSocket
    {
        public int FixSizeSend(object structure)
        {
            int size = Marshal.SizeOf(structure);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                return FixSizeSend(buffer, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public int FixSizeReceive(object structure, int timeout)
        {
            int size = Marshal.SizeOf(structure);
            byte[] data = new byte[size];
            int count = FixSizeReceive(data, 0, size, timeout);
            if (count == size)
            {
                GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    Marshal.PtrToStructure(handle.AddrOfPinnedObject(), structure);
                }
                finally
                {
                    handle.Free();
                }
            }
            return count;
        }
    }
}
