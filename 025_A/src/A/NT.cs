/*
 * Describes records exchanged with native code as sequential structs whose field order, types and
 * widths fix the unmanaged layout. Strings marked LPWStr travel as pointers to null-terminated
 * UTF-16 text and are copied into managed strings when a struct is marshalled in. The nint fields
 * stay raw addresses that managed code neither owns nor frees. Several records nest NativeDateTime
 * or the COM FILETIME by value, so their size grows with those members.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// Reordering or retyping any field in these structs moves every later field in the unmanaged
    /// layout, so each definition has to match the native side byte for byte.
    /// </summary>
    internal struct NativeTextEntry
    {
        public int Value;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text;
    }

    /// <summary>
    /// Three ints fill 12 bytes, so in a 64-bit process four padding bytes come before Text1 to
    /// reach an 8-byte boundary. The same happens after Value4, before Pointer1.
    /// </summary>
    internal struct NativeListItem
    {
        public int Value1;

        public int Value2;

        public int Value3;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        public int Value4;

        public nint Pointer1;

        public nint Pointer2;
    }

    /// <summary>
    /// Time is a FILETIME: a 64-bit count of 100-nanosecond intervals stored as low and high 32-bit
    /// halves.
    /// </summary>
    internal struct NativeFileInfo
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;

        public int Value;

        public System.Runtime.InteropServices.ComTypes.FILETIME Time;

        /// <summary>
        /// A uint caps Length at 4,294,967,295; a value above int.MaxValue turns negative if cast
        /// to int unchecked.
        /// </summary>
        public uint Length;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text;
    }

    internal struct NativeCounters
    {
        public int Value1;

        public int Value2;

        public int Value3;

        public nint Pointer;
    }

    internal struct NativeTransferInfo
    {
        public int Value1;

        public nint Pointer1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        public int Value2;

        public nint Pointer2;

        public int Value3;

        public nint Pointer3;

        public nint Pointer4;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;
    }

    internal struct NativeMessage
    {
        public int Value;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text;
    }

    /// <summary>
    /// In a 64-bit process Value takes bytes 0-3, Flag1 takes byte 4, and Pointer1 starts at 8.
    /// Each later flag is followed by seven padding bytes, giving 64 bytes in all for 40 bytes of
    /// fields.
    /// </summary>
    internal struct NativeBufferSet
    {
        public int Value;

        public byte Flag1;

        public nint Pointer1;

        public byte Flag2;

        public nint Pointer2;

        public byte Flag3;

        public nint Pointer3;

        public byte Flag4;

        public nint Pointer4;
    }

    internal struct NativeFileEntry
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;

        public int Value;

        public System.Runtime.InteropServices.ComTypes.FILETIME Time;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;
    }

    /// <summary>
    /// Embeds a whole NativeDateTime by value, so this struct's size changes with that one.
    /// </summary>
    internal struct NativeTimedBuffer
    {
        public int Value1;

        public int Value2;

        public int Value3;

        public nint Pointer1;

        public byte Flag;

        public nint Pointer2;

        public NativeDateTime Time;
    }

    internal struct NativeTextBuffer
    {
        public int Value1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text;

        public int Value2;

        public nint Pointer;
    }

    internal struct NativeTextPair
    {
        public int Value1;

        public int Value2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        public int Value3;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;
    }

    internal struct NativeBufferHeader
    {
        public int Value1;

        public int Value2;

        public nint Pointer;
    }

    internal struct NativeEntryInfo
    {
        public int Value1;

        public int Value2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;

        public int Value3;

        public int Value4;
    }

    internal struct NativeDetailEntry
    {
        public int Value1;

        public int Value2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        public int Value3;

        public int Value4;

        public int Value5;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;
    }

    /// <summary>
    /// Holds four NativeDateTime values inline plus two flag-and-pointer pairs. A copy duplicates
    /// the dates but shares the memory behind the pointers.
    /// </summary>
    internal struct NativeScheduleInfo
    {
        public int Value1;

        public int Value2;

        public NativeDateTime Time1;

        public NativeDateTime Time2;

        public int Value3;

        public NativeDateTime Time3;

        public int Value4;

        public NativeDateTime Time4;

        public byte Flag1;

        public nint Pointer1;

        public byte Flag2;

        public nint Pointer2;
    }

    /// <summary>
    /// Eighteen string pointers in a row; marshalling this in creates up to eighteen managed
    /// strings, and null pointers become null strings.
    /// </summary>
    internal struct NativeLongTextRecord
    {
        public int Value1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text4;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text5;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text6;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text7;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text8;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text9;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text10;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text11;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text12;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text13;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text14;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text15;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text16;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text17;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text18;

        public int Value2;

        public int Value3;

        public int Value4;

        public nint Pointer;
    }

    internal struct NativeTextTriple
    {
        public int Value;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;
    }

    /// <summary>
    /// FolderRecordArrayHolder stores arrays of this record. NativeFolderRecordArrayFactory creates
    /// them with null strings and zero pointers.
    /// </summary>
    internal struct NativeFolderRecord
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text4;

        public int Value;

        public nint Pointer;
    }

    /// <summary>
    /// ChangeNotifyCallback receives this record by reference and ItemChangedCallback by value, so
    /// only the former can write changes back.
    /// </summary>
    internal struct NativeItemId
    {
        public int Value1;

        public int Value2;

        public int Value3;

        public int Value4;

        public nint Pointer;

        public int Value5;
    }

    internal struct NativeDataBlock
    {
        public int Value1;

        public int Value2;

        public nint Pointer;
    }

    internal struct NativeNamePair
    {
        public int Value1;

        public int Value2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        public int Value3;
    }

    internal struct NativeNamedBuffer
    {
        public int Value1;

        public int Value2;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text;

        public int Value3;

        public nint Pointer;
    }

    /// <summary>
    /// Year is 16-bit and Month through Second are single bytes, so values must fit 0-65535 and
    /// 0-255; no calendar check is made. Year sits at offset 4 and Second at 10, and two padding
    /// bytes precede Value2 at 12, for 20 bytes in total.
    /// </summary>
    internal struct NativeDateTime
    {
        public int Value1;

        public ushort Year;

        public byte Month;

        public byte Day;

        public byte Hour;

        public byte Minute;

        public byte Second;

        public int Value2;

        public int Value3;
    }

    /// <summary>
    /// The four long fields are 64-bit on every platform, unlike nint. Time lies inline between
    /// Value2 and Text3 as two 32-bit halves.
    /// </summary>
    internal struct NativeMediaInfo
    {
        public int Value1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;

        public int Value2;

        public System.Runtime.InteropServices.ComTypes.FILETIME Time;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text4;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text5;

        public long Number1;

        public long Number2;

        public long Number3;

        public int Value3;

        public int Value4;

        public long Number4;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text6;
    }

    internal struct NativeTimedEntry
    {
        public int Value1;

        public int Value2;

        public byte Flag;

        public nint Pointer1;

        public NativeDateTime Time;

        public int Value3;

        public nint Pointer2;
    }

    /// <summary>
    /// In a 32-bit process nint is four bytes and no padding is needed. In a 64-bit process
    /// Pointer1 starts at offset 16, after four padding bytes.
    /// </summary>
    internal struct NativeListHeaderSet
    {
        public int Value1;

        public int Value2;

        public int Value3;

        public nint Pointer1;

        public nint Pointer2;

        public int Value4;

        public nint Pointer3;

        public nint Pointer4;
    }
}
