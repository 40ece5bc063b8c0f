using System;

namespace A
{
    /// <summary>
    /// The native iTunesDB/PhotoDB engine's database object (the first class FCV creates from
    /// iMobileDevice.dll, XVO being its type handle), which the library (SLO, WWO) loads a
    /// database into. Declared with the members the files and 016's wrapper VUV call: DL parses a
    /// database held in memory and returns 0 on success. The engine is not in the repository and is not rebuilt.
    /// </summary>
    /// <remarks>
    /// The members under their obfuscated names are the ones SLO and WWO call on the object
    /// itself (each 0 on success): TL the number of playlists, HL the id of the playlist at an
    /// index, YL the number of items of a playlist, EL the id of its item at an index, DW removes
    /// an item from a playlist, KL creates a playlist (its id first, its kind ninth, then one more
    /// number, its date of creation in seconds since 1904 and its name last). The members under
    /// readable names are declared from the one VUV form (or UFV) that hands on to each; the
    /// engine's own names for them are unknown.
    /// </remarks>
    internal interface YCV
    {
        int DL(byte[] I, int Z, ZCV DL, int LL);

        int TL(out int I);

        int HL(int I, out long Z);

        int YL(long I, out int Z);

        int EL(long I, int Z, out long DL);

        int DW(long I, long Z);

        int KL(long I, int Z, int DL, int LL, int WL, int QL, long BL, int VL, int OL, int PL, int SL, string XL);

        /// <summary>
        /// Opens the database of a kind (1: tracks) at path for a device model (path empty: a new
        /// one), written with the device's key; 0 on success.
        /// </summary>
        int Open(int kind, string model, string path, string key);

        /// <summary>Adds a track record in a section of the library; 0 on success.</summary>
        int AddTrack(VCV record, int kind);

        /// <summary>
        /// Adds a track record with the id and pixel count of its artwork (0: none) for a device
        /// generation (SLO's and WWO's upload).
        /// </summary>
        int AddTrack(VCV record, int kind, int artworkId, int artworkSize, int generation);

        /// <summary>The step after a track is added (SLO, WWO: VUV.WL).</summary>
        int EndAddTrack(long id);

        /// <summary>
        /// Files a podcast or video track among the playlists of its kind (the library's
        /// playlists by id) for a device generation, before the track itself is added.
        /// </summary>
        int AddKindTrack(long[] playlistIds, VCV record, int generation);

        /// <summary>Writes a track's changed record over the one with its id.</summary>
        int UpdateTrack(VCV record);

        /// <summary>Takes a track out of the library (SLO's first step of a removal).</summary>
        int RemoveTrack(long id);

        /// <summary>Takes a track of a kind out of the library (WWO's first step of a removal).</summary>
        int RemoveTrack(long id, int kind);

        /// <summary>The last step of a track's removal, after its playlist entries are gone.</summary>
        int EndRemoveTrack(long id);

        /// <summary>The number of track records.</summary>
        int GetTrackCount(out int count);

        /// <summary>The track record at an index.</summary>
        int GetTrack(int index, out VCV record);

        /// <summary>Adds a track to a playlist.</summary>
        int AddPlaylistItem(long playlistId, long trackId);

        /// <summary>Deletes a playlist.</summary>
        int RemovePlaylist(long id);

        /// <summary>Gives a playlist a new name.</summary>
        int RenamePlaylist(long id, string name);

        /// <summary>The engine's record of a playlist (QCV).</summary>
        int GetPlaylist(long id, out QCV info);

        /// <summary>
        /// A playlist's details, the values FDO is made of (dates in seconds since 1904; the flags
        /// 0 or 1).
        /// </summary>
        int GetPlaylistInfo(long id, out string name, out string description, out long created, out int hidden, out int smart, out int kind, out int editable, out int master);

        /// <summary>1 in smart when the engine fills the playlist itself.</summary>
        int IsSmartPlaylist(long id, out int smart);

        /// <summary>The database as text, for the library's dump file.</summary>
        int Dump(out string text);

        /// <summary>The database serialised for a device model, written with the device's key.</summary>
        int Save(string model, string key, out byte[] data);

        /// <summary>
        /// Finishes a saved database file with the device's key (the step SLO takes for
        /// database type 1 and WWO for generation 1 devices after the save).
        /// </summary>
        int Finish(string path, string key);

        /// <summary>
        /// Writes the files that go with the database on some model families into a folder on
        /// the device, for its model, serial and database type.
        /// </summary>
        int WriteCompanionFiles(string folder, string model, string serial, int type);

        /// <summary>Writes a new, empty shuffle database for a device model at path.</summary>
        int CreateShuffleDatabase(string model, string path);

        /// <summary>
        /// Builds the device's iTunes database files from the library's two database files
        /// (WWO's rebuild, through UFV), for the device's serial and database type.
        /// </summary>
        int Rebuild(string secondaryPath, string primaryPath, string serial, int type);
    }
}
