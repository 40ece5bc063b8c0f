using System;

namespace A
{
    /// <summary>
    /// State of a connection, as flags (002's readable name: ConnectionState). A connection that is
    /// fully usable has all four: authorized (KEN), present (FEN), opened (MEN) and usable (OEN);
    /// the iOS connection counts it ready when the low four bits (mask 15) are all set.
    /// RingUnity and vc are the names that the backup-file connections use for that full state.
    /// </summary>
    [Flags]
    public enum CUQ
    {
        none = 0,
        None = 0,
        KEN = 1,
        Authorized = KEN,
        FEN = 2,
        Present = FEN,
        MEN = 4,
        Opened = MEN,
        OEN = 8,
        Usable = OEN,
        RingUnity = KEN | FEN | MEN | OEN,
        vc = RingUnity,
    }
}
