using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// What an entry tells about itself: name (AL), full path (TL), extension (HL), length (VL,
    /// -1 when unknown), whether it exists (OL), creation and write times (ZL, GL), and whether it
    /// is backed by an open stream (PL).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface GAW
    {
        string AL { get; }
        string TL { get; }
        string HL { get; }
        long VL { get; }
        bool OL { get; }
        DateTime ZL { get; }
        DateTime GL { get; }
        bool PL { get; }
    }
}
