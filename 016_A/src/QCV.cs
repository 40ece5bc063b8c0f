using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The engine's record of a playlist, as VUV reads it for SLO's user playlists (SPO clears it
    /// first). Declared with the three fields SLO reads: two flags (ac, DL: the playlists with
    /// either set are not the user's) and the playlist's kind QL (34 and 11, the kinds FDO maps to
    /// VDO.PL and VDO.VL). The engine is not in the repository; the rest of its layout is unknown.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct QCV
    {
        public int ac;
        public int DL;
        public int QL;
    }
}
