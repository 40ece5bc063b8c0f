using System;

namespace A
{
    /// <summary>
    /// Log level flags of the logger (JKN/DebugTrace, TraceLogger). A message is written when
    /// its level shares a bit with the current level. The settings store the level as an
    /// integer whose default 17 is Info | Error; the parts pass (MKN)1 for information,
    /// (MKN)2 to ask for debug output and (MKN)16 for errors. The short names are the
    /// obfuscated names the other parts' versions use for the same levels.
    /// </summary>
    [Flags]
    public enum MKN
    {
        I = 0,
        OL = 0,
        Info = 1,
        T_INFORMATION = Info,
        Debug = 2,
        DL = Debug,
        Warning = 4,
        Error = 16,
        QL = Error,
        Z = Error,
        _W = Error,
        VL = Error,
        TL = Error,
        HL = Error,
        Q = Error,
        All = 31,
        BL = All,
    }
}
