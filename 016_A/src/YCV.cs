using System;

namespace A
{
    /// <summary>
    /// The native iTunesDB/PhotoDB engine's database object (the first class FCV creates from
    /// iMobileDevice.dll, XVO being its type handle), which the library (SLO, WWO) loads a
    /// database into. Declared with the members the files and 016's wrapper VUV call: DL parses a
    /// database held in memory and returns 0 on success. The engine is not in the repository and is not rebuilt.
    /// </summary>
    internal interface YCV
    {
        int DL(byte[] I, int Z, ZCV DL, int LL);

        /// <summary>
        /// Opens the database of a kind (1: tracks) at path for a device model (path empty: a new
        /// one), written with the device's key; 0 on success.
        /// </summary>
        int Open(int kind, string model, string path, string key);

        /// <summary>Adds a track record in a section of the library; 0 on success.</summary>
        int AddTrack(VCV record, int kind);
    }
}
