using System;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
    /// <summary>
    /// The native calls of the memory-mapped stream: kernel32 file mappings on Windows, libc
    /// mmap/mprotect/msync/sysconf elsewhere. The mmap, msync and sysconf values that the other
    /// half passes are the Darwin ones; on Linux they are translated to Linux's.
    /// </summary>
    public partial class VUX
    {
        // Darwin values as the other half passes them, and their Linux equivalents.
        private const int DarwinMapAnon = 0x1000, LinuxMapAnonymous = 0x20;
        private const int DarwinMapCommon = 0x01 | 0x02 | 0x10; // shared, private, fixed: same on both
        private const int DarwinMsSync = 0x10, LinuxMsSync = 0x04;
        private const int DarwinScPageSize = 29, LinuxScPageSize = 30;

        private static readonly bool IsLinux = ReadSystemName() == "Linux";

        private static string ReadSystemName()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX)
                return string.Empty;
            // utsname begins with the system name; the buffer is larger than any utsname.
            IntPtr buffer = Marshal.AllocHGlobal(8192);
            try
            {
                return uname(buffer) == 0 ? Marshal.PtrToStringAnsi(buffer) : string.Empty;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        #region kernel32
        [DllImport("kernel32", EntryPoint = "CreateFileMapping", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr CreateFileMapping(IntPtr file, IntPtr attributes, int protect, uint maximumSizeHigh, uint maximumSizeLow, string name);

        [DllImport("kernel32", EntryPoint = "MapViewOfFile", SetLastError = true)]
        private static extern IntPtr MapViewOfFile(IntPtr mapping, uint desiredAccess, uint offsetHigh, uint offsetLow, UIntPtr bytesToMap);

        [DllImport("kernel32", EntryPoint = "FlushViewOfFile", SetLastError = true)]
        private static extern bool FlushViewOfFile(IntPtr baseAddress, UIntPtr bytesToFlush);

        [DllImport("kernel32", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
        #endregion

        #region libc
        [DllImport("libc", EntryPoint = "uname", CallingConvention = CallingConvention.Cdecl)]
        private static extern int uname(IntPtr buffer);

        [DllImport("libc", EntryPoint = "mmap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mmap(IntPtr address, IntPtr length, int protection, int flags, int fd, long offset);

        [DllImport("libc", EntryPoint = "mprotect", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int mprotect(IntPtr address, IntPtr length, int protection);

        [DllImport("libc", EntryPoint = "msync", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int msync(IntPtr address, IntPtr length, int flags);

        [DllImport("libc", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr memcpy(IntPtr destination, IntPtr source, IntPtr length);

        [DllImport("libc", EntryPoint = "sysconf", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long sysconf(int name);

        [DllImport("libc", EntryPoint = "close", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int close(int fd);
        #endregion

        /// <summary>sysconf: the value of a system setting (the page size for 29).</summary>
        private static int I(int name)
        {
            if (IsLinux && name == DarwinScPageSize)
                name = LinuxScPageSize;
            return (int)sysconf(name);
        }

        /// <summary>CreateFileMapping: a mapping of the file (or of the page file for an invalid handle).</summary>
        private static IntPtr I(IntPtr file, int attributes, int protect, uint maximumSizeHigh, uint maximumSizeLow, string name)
        {
            return CreateFileMapping(file, new IntPtr(attributes), protect, maximumSizeHigh, maximumSizeLow, name);
        }

        /// <summary>mmap: maps length bytes of fd (or anonymous memory) at offset.</summary>
        private static IntPtr I(IntPtr address, IntPtr length, CCX protection, UCX flags, int fd, long offset)
        {
            int native = (int)flags;
            if (IsLinux)
            {
                int linux = native & DarwinMapCommon;
                if ((native & DarwinMapAnon) != 0)
                    linux |= LinuxMapAnonymous;
                native = linux;
            }
            return mmap(address, length, (int)protection, native, fd, offset);
        }

        /// <summary>mprotect: sets the protection of the pages in the range.</summary>
        private static int I(IntPtr address, IntPtr length, QUX protection)
        {
            return mprotect(address, length, (int)protection);
        }

        /// <summary>memcpy.</summary>
        private static IntPtr I(IntPtr destination, IntPtr source, int length)
        {
            return memcpy(destination, source, new IntPtr(length));
        }

        /// <summary>MapViewOfFile: maps size bytes of the mapping from the 64-bit offset given in halves.</summary>
        private static IntPtr I(IntPtr mapping, SUX access, uint offsetHigh, uint offsetLow, uint size)
        {
            return MapViewOfFile(mapping, (uint)access, offsetHigh, offsetLow, new UIntPtr(size));
        }

        /// <summary>FlushViewOfFile.</summary>
        private static bool I(IntPtr baseAddress, uint size)
        {
            return FlushViewOfFile(baseAddress, new UIntPtr(size));
        }

        /// <summary>msync: writes the range back to its file.</summary>
        private static int I(IntPtr address, IntPtr length, DUX flags)
        {
            int native = (int)flags;
            if (IsLinux && (native & DarwinMsSync) != 0)
                native = (native & ~DarwinMsSync) | LinuxMsSync;
            return msync(address, length, native);
        }

        /// <summary>CloseHandle.</summary>
        private static bool Z(IntPtr handle)
        {
            return CloseHandle(handle);
        }

        /// <summary>close.</summary>
        private static int Z(int fd)
        {
            return close(fd);
        }
    }
}
