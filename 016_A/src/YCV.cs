using System;

namespace A
{
    /// <summary>
    /// The native iTunesDB/PhotoDB engine's database object (the first class FCV creates from
    /// iMobileDevice.dll, XVO being its type handle), which the library (SLO, WWO) loads a
    /// database into. Declared with the members the files call: DL parses a database held in
    /// memory and returns 0 on success. The engine is not in the repository and is not rebuilt.
    /// </summary>
    internal interface YCV
    {
        int DL(byte[] I, int Z, ZCV DL, int LL);
    }
}
