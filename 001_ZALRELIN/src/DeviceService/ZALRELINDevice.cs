/*
 * Declares two event delegate types, byte-packed structs laid out for native marshalling, and
 * sealed holder classes that each expose one static field shared across the process. The holders
 * have no initialisation or locking, so the stream, socket, RSA provider, dictionary, memory
 * stream and list holders read null until other code assigns them, and every reader then sees that
 * same object.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace DeviceService
{
    /// <summary>
    /// Handlers receive the sender and a string naming the event.
    /// </summary>
    public delegate void DeviceEventHandler(object sender, string eventName);

    public delegate void BackupProcessControlEventHandler(object sender, DWL e);

    /// <summary>
    /// Pack = 1 removes padding; with the default Ansi charset the marshalled size is 4+2+256+2+4 =
    /// 268 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct NamedRecord
    {
        public int Size;
        public ushort Type;
        /// <summary>
        /// Marshalled as an inline 256-character buffer; one slot holds the terminator, so at most
        /// 255 characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Name;
        public ushort Flags;
        public int Length;
    }

    /// <summary>
    /// Wraps one field, so its marshalled layout is exactly that of the body.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RecordContainer
    {
        public DBL Body;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FrameContainer
    {
        public Frame Body;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Frame
    {
        public int Id;
        public int Type;
        public LBL Payload;
        public int Length;
    }

    internal sealed class SharedInstance1
    {
        internal static SBL Instance;
    }

    internal sealed class SharedStream
    {
        internal static Stream Instance;
    }

    internal sealed class SharedInstance2
    {
        internal static LOL Instance;
    }

    internal sealed class SharedRsa
    {
        internal static RSACryptoServiceProvider Instance;
    }

    internal sealed class SharedInstance3
    {
        internal static TUX Instance;
    }

    internal sealed class SharedSocket
    {
        internal static Socket Instance;
    }

    internal sealed class SharedInstance4
    {
        internal static DOL Instance;
    }

    internal sealed class SharedInstance5
    {
        internal static XJN Instance;
    }

    internal sealed class SharedInstance6
    {
        internal static CRX Instance;
    }

    internal sealed class SharedInstance7
    {
        internal static YMN Instance;
    }

    internal sealed class SharedDictionary
    {
        internal static IDictionary<string, BQL> Instance;
    }

    internal sealed class SharedMemoryStream
    {
        internal static MemoryStream Instance;
    }

    internal sealed class SharedInstance8
    {
        internal static ILL Instance;
    }

    internal sealed class SharedList
    {
        internal static IList<SWL.VWL> Instance;
    }

    internal sealed class SharedInstance9
    {
        internal static BVL Instance;
    }

    internal sealed class SharedInstance10
    {
        internal static FVL Instance;
    }
}
