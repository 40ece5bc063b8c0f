using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace A
{
    /// <summary>
    /// 016's wrapper over the native iTunesDB/PhotoDB engine's database object YCV, written from
    /// its callers (the library SLO, the iPhone library WWO, the device library JWO): each call
    /// hands its arguments on to the engine and gives back what the engine answers, turning the
    /// library's track records (BDO) into the engine's record (VCV) and back. Where the members
    /// SLO and WWO call on the engine object themselves (TL, HL, YL, EL, DW, KL) do a form's job,
    /// the form is written over them; each other form hands on to one member of YCV. The engine
    /// object is created by FCV from iMobileDevice.dll with class GUIDs read from UBO; neither is
    /// on these machines, so opening a database stops there.
    /// </summary>
    internal static class VUV
    {
        /// <summary>
        /// Creates the engine's database object and opens the database of the given kind (1: the
        /// track database) at path for a device model, path empty for a new one in memory; key is
        /// the device's key the database is written with. False, and no object, when the engine
        /// cannot be created or refuses the file.
        /// </summary>
        internal static bool I(int kind, string model, string path, string key, out YCV database)
        {
            database = I();
            if (database == null)
            {
                return false;
            }
            if (database.Open(kind, model ?? string.Empty, path ?? string.Empty, key ?? string.Empty) != 0)
            {
                XJW.I(database);
                database = null;
                return false;
            }
            return true;
        }

        /// <summary>Adds a track record to the database in the given section; true when taken.</summary>
        internal static bool I(YCV database, BDO track, LDO kind)
        {
            return database.AddTrack(Record(track), (int)kind) == 0;
        }

        /// <summary>
        /// A new engine database object, not yet holding a database (SLO and WWO load one into it
        /// with its DL); null when the engine gives none. Its creation stops at FCV on these
        /// machines (UBO's class GUIDs, then iMobileDevice.dll); an object the engine does give
        /// WOO refuses plainly (YCV is no COM interface).
        /// </summary>
        internal static YCV I()
        {
            return WOO.I(FCV.I(Type.GetTypeFromHandle(XVO.I())));
        }

        /// <summary>Releases a database object (SLO and WWO drop theirs before a reload).</summary>
        internal static void vy(YCV database)
        {
            XJW.I(database);
        }

        /// <summary>
        /// WWO's new library database, made when the device's file cannot be read (the device is
        /// the disk-mode iPod ZDO, a GUV): a new track database (kind 1, as SLO creates one) for
        /// the device's model, opened with the library's key, written at path through the device's
        /// file system as WWO writes its database back (model and serial), so that WWO's next
        /// read finds it. Null when the engine gives none or the write fails.
        /// </summary>
        internal static YCV I(ZUV library, GUV device, string path)
        {
            YCV database;
            if (!I(1, device.XL, string.Empty, library.XW, out database))
            {
                return null;
            }
            using (Stream stream = device.EL.Z(path, CUV.LL))
            {
                if (!I(database, device.XL, device.VL, stream))
                {
                    XJW.I(database);
                    return null;
                }
            }
            return database;
        }

        /// <summary>
        /// Writes the database for a device model, with the key it is written with (SLO: the
        /// library's key or the serial by database type; WWO: the serial), into stream.
        /// </summary>
        internal static bool I(YCV database, string model, string key, Stream stream)
        {
            byte[] data;
            if (database.Save(model ?? string.Empty, key ?? string.Empty, out data) != 0 || data == null)
            {
                return false;
            }
            stream.Write(data, 0, data.Length);
            return true;
        }

        /// <summary>
        /// Finishes a database file saved at path with the device's key (SLO for database type 1,
        /// WWO for generation 1 devices): the step is the engine's, on an object of its own.
        /// </summary>
        internal static void vs(string path, string key)
        {
            YCV engine = I();
            if (engine == null)
            {
                return;
            }
            try
            {
                engine.Finish(path, key ?? string.Empty);
            }
            finally
            {
                XJW.I(engine);
            }
        }

        /// <summary>
        /// Writes a new, empty shuffle database for a device model at path (SLO, when a shuffle
        /// model has none); the engine's step, on an object of its own.
        /// </summary>
        internal static bool I(string path, string model)
        {
            YCV engine = I();
            if (engine == null)
            {
                return false;
            }
            try
            {
                return engine.CreateShuffleDatabase(model ?? string.Empty, path) == 0;
            }
            finally
            {
                XJW.I(engine);
            }
        }

        /// <summary>
        /// Writes the files that go with the database on some model families into folder (SLO,
        /// when the device lacks them), for the model, serial and database type.
        /// </summary>
        internal static bool I(YCV database, string folder, string model, string serial, int type)
        {
            return database.WriteCompanionFiles(folder, model ?? string.Empty, serial ?? string.Empty, type) == 0;
        }

        /// <summary>
        /// The name of the library's main playlist, the device's name (SLO's XW gives it as the
        /// nickname, and its wg renames that playlist); empty when the engine gives none.
        /// </summary>
        internal static string vp(YCV database)
        {
            long id;
            string name, description;
            long created;
            int hidden, smart, kind, editable, master;
            return I(database, out id) && database.GetPlaylistInfo(id, out name, out description, out created, out hidden, out smart, out kind, out editable, out master) == 0 && name != null ? name : string.Empty;
        }

        /// <summary>Writes the database as text (UTF-8, as SLO reads its dump back) into stream.</summary>
        internal static void Z(YCV database, Stream stream)
        {
            string text;
            if (database.Dump(out text) == 0 && !string.IsNullOrEmpty(text))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>The number of track records in the database; 0 when the engine gives none.</summary>
        internal static int Z(YCV database)
        {
            int count;
            return database.GetTrackCount(out count) == 0 ? count : 0;
        }

        /// <summary>The track record at index; the engine's result, 0 on success.</summary>
        internal static int I(int index, YCV database, out VCV record)
        {
            return database.GetTrack(index, out record);
        }

        /// <summary>
        /// The number of tracks of one media type code (the engine's codes that SLO's
        /// GetMediaTypes lists), counted over the records by their type (record.I.OL, which SLO
        /// reads as the track's type).
        /// </summary>
        internal static int Z(YCV database, int type)
        {
            int count = 0;
            int total = Z(database);
            for (int index = 0; index < total; index++)
            {
                VCV record;
                if (I(index, database, out record) == 0 && (int)record.I.OL == type)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The library's kind (LDO) of an engine media type code: the inverse of SLO's
        /// GetMediaTypes, whose code lists each hold their kind's own value (so SLO's tests of a
        /// track's kind against the codes hold); a code in no list is no kind (LDO.I).
        /// </summary>
        internal static LDO I(int type)
        {
            switch (type)
            {
                case 1:
                    return LDO.DL;
                case 2:
                    return LDO.LL;
                case 4:
                case 6:
                    return LDO.WL;
                case 8:
                    return LDO.QL;
                case 0x10:
                case 0x200002:
                    return LDO.BL;
                case 0x20:
                case 0x23:
                    return LDO.VL;
                case 0x40:
                case 0x42:
                    return LDO.OL;
            }
            return LDO.I;
        }

        /// <summary>Writes a track's changed record over the one with its id (SLO's and WWO's XL).</summary>
        internal static bool I(YCV database, BDO track)
        {
            return database.UpdateTrack(Record(track)) == 0;
        }

        /// <summary>
        /// Adds a track with its kind, the id and pixel count of its artwork and the device's
        /// generation (SLO's and WWO's upload).
        /// </summary>
        internal static bool I(YCV database, BDO track, LDO kind, int artworkId, int artworkSize, int generation)
        {
            return database.AddTrack(Record(track), (int)kind, artworkId, artworkSize, generation) == 0;
        }

        /// <summary>The step after a track is added, by its id.</summary>
        internal static bool WL(YCV database, long id)
        {
            return database.EndAddTrack(id) == 0;
        }

        /// <summary>
        /// Files a podcast or video track (SLO and WWO call it for the kinds WL and BL only) among
        /// the library's playlists for the device's generation, before the track is added.
        /// </summary>
        internal static bool I(YCV database, List<FDO> playlists, BDO track, int generation)
        {
            List<long> ids = new List<long>();
            if (playlists != null)
            {
                foreach (FDO playlist in playlists)
                {
                    ids.Add(playlist.I);
                }
            }
            return database.AddKindTrack(ids.ToArray(), Record(track), generation) == 0;
        }

        /// <summary>Takes a track out of the library by its id (SLO's first step of a removal).</summary>
        internal static bool DL(YCV database, long id)
        {
            return database.RemoveTrack(id) == 0;
        }

        /// <summary>Takes a track of a kind out of the library (WWO's first step of a removal).</summary>
        internal static bool I(YCV database, long id, LDO kind)
        {
            return database.RemoveTrack(id, (int)kind) == 0;
        }

        /// <summary>The last step of a track's removal, after its playlist entries are gone.</summary>
        internal static bool LL(YCV database, long id)
        {
            return database.EndRemoveTrack(id) == 0;
        }

        /// <summary>
        /// The library's playlists as FDO records, in the engine's order (TL, HL), each with the
        /// details the engine gives; a playlist whose details it does not give is left out.
        /// </summary>
        internal static List<FDO> vo(YCV database)
        {
            List<FDO> playlists = new List<FDO>();
            int count;
            if (database.TL(out count) != 0)
            {
                return playlists;
            }
            for (int index = 0; index < count; index++)
            {
                long id;
                string name, description;
                long created;
                int hidden, smart, kind, editable, master;
                if (database.HL(index, out id) != 0
                    || database.GetPlaylistInfo(id, out name, out description, out created, out hidden, out smart, out kind, out editable, out master) != 0)
                {
                    continue;
                }
                playlists.Add(new FDO(id, name ?? string.Empty, description ?? string.Empty, ABO.LL(created), hidden != 0, smart != 0, kind, editable != 0, master != 0));
            }
            return playlists;
        }

        /// <summary>
        /// The id of the library's main playlist, the first of its playlists (an iTunesDB opens its
        /// playlists with it); false when the database holds none (WWO then takes the database as
        /// unreadable; SLO renames it for the device's new name).
        /// </summary>
        internal static bool I(YCV database, out long id)
        {
            id = 0L;
            int count;
            return database.TL(out count) == 0 && count > 0 && database.HL(0, out id) == 0;
        }

        /// <summary>True when a playlist of this id is among the library's playlists (TL, HL).</summary>
        internal static bool I(YCV database, long playlistId)
        {
            int count;
            if (database.TL(out count) != 0)
            {
                return false;
            }
            for (int index = 0; index < count; index++)
            {
                long id;
                if (database.HL(index, out id) == 0 && id == playlistId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The engine's record of a playlist (SLO reads its kind and two flags).</summary>
        internal static int I(long playlistId, YCV database, out QCV info)
        {
            return database.GetPlaylist(playlistId, out info);
        }

        /// <summary>
        /// The items of a playlist (track ids, YL and EL as SLO and WWO read them when they empty
        /// one) and their number; the engine's result, 0 on success. An item the engine does not
        /// give is left out.
        /// </summary>
        internal static int I(long playlistId, YCV database, out long[] itemIds, out int count)
        {
            List<long> ids = new List<long>();
            int total;
            int result = database.YL(playlistId, out total);
            if (result == 0)
            {
                for (int index = 0; index < total; index++)
                {
                    long id;
                    if (database.EL(playlistId, index, out id) == 0)
                    {
                        ids.Add(id);
                    }
                }
            }
            itemIds = ids.ToArray();
            count = itemIds.Length;
            return result;
        }

        /// <summary>
        /// Creates a playlist from its record, with the values SLO and WWO pass when they create
        /// a missing auto-filled playlist (KL: its id, 0, 0, 24, 1 for kind VL else 0, 0, 0, 0, its
        /// kind, 0, its date of creation, its name).
        /// </summary>
        internal static bool I(YCV database, ODO playlist)
        {
            return database.KL(playlist.I, 0, 0, 24, (playlist.SL != VDO.VL) ? 0 : 1, 0, 0L, 0, (int)playlist.SL, 0, (int)ABO.WL(playlist.LL), playlist.Z) == 0;
        }

        /// <summary>Deletes a playlist.</summary>
        internal static bool Z(YCV database, long playlistId)
        {
            return database.RemovePlaylist(playlistId) == 0;
        }

        /// <summary>Gives a playlist a new name (SLO's main playlist: the device's name).</summary>
        internal static bool I(YCV database, long playlistId, string name)
        {
            return database.RenamePlaylist(playlistId, name ?? string.Empty) == 0;
        }

        /// <summary>
        /// True when the engine fills the playlist itself (a smart playlist), so SLO adds no track
        /// to it by hand.
        /// </summary>
        internal static bool QL(YCV database, long playlistId)
        {
            int smart;
            return database.IsSmartPlaylist(playlistId, out smart) == 0 && smart != 0;
        }

        /// <summary>Adds a track to a playlist.</summary>
        internal static bool I(YCV database, long playlistId, long trackId)
        {
            return database.AddPlaylistItem(playlistId, trackId) == 0;
        }

        /// <summary>Takes a track out of a playlist (DW, as SLO and WWO empty a playlist).</summary>
        internal static bool Z(YCV database, long playlistId, long trackId)
        {
            return database.DW(playlistId, trackId) == 0;
        }

        /// <summary>
        /// The engine's record of a track: the fields the library reads back from it (SLO's
        /// LoadTracks), set from the track the other way round.
        /// </summary>
        internal static VCV Record(BDO track)
        {
            VCV record = new VCV();
            record.I.I = track.NL;
            record.I.QL = (ulong)track.FileSize;
            record.I.ak = (uint)track.SK;
            record.I.av = track.PK;
            record.I.ay = track.YK;
            record.I.IL = (uint)ABO.WL(track.EK);
            record.I.JL = (uint)ABO.WL(track.KK);
            record.I.LL = (ulong)ABO.WL(track.QW);
            record.I.WL = (ulong)ABO.WL(track.BW);
            record.I.XL = (ulong)Seconds(track.UE);
            record.I.OL = (ulong)track.DK;
            record.I.am = (track.LW & WDO.DL) == WDO.DL ? 1 : 0;
            record.I.aj = (uint)track.VK;
            record.I.an = (uint)track.BI;
            record.I.ah = (uint)track.CE;
            record.I.ai = (uint)track.BK;
            record.I.SL = (ulong)track.NK;
            record.I.PL = (ulong)track.XK;
            record.I.BL = (ulong)track.FN;
            record.I.ar = (uint)track.AK;
            record.I.at = (uint)track.TK;
            record.I.ap = (uint)track.WK;
            record.I.ao = (uint)Seconds(track.IK);
            record.I.au = (uint)track.HK;
            record.I.aq = (uint)track.ZK;
            record.I.NL = (uint)track.LK;
            record.I.aw = (byte)track.CK;
            record.I.ax = (byte)track.UK;
            record.bt = track.IB ?? string.Empty;
            record.Z = DevicePath(track.TL);
            record.DL = track.WI ?? string.Empty;
            record.LL = track.LI ?? string.Empty;
            record.WL = track.QI ?? string.Empty;
            record.BL = track.BT ?? string.Empty;
            record.VL = track.MK ?? string.Empty;
            record.SL = track.RK ?? string.Empty;
            record.XL = track.Comment ?? string.Empty;
            record.QL = Tag(track, DSV.PlaylistId);
            record.NL = Tag(track, DSV.DatabaseId);
            record.PL = Tag(track, DSV.AlbumRating);
            record.OL = Tag(track, DSV.ArtworkCrc);
            record.IL = Tag(track, DSV.CddbId);
            return record;
        }

        // The seconds since 1904 that ABO.DL reads back (its base is 08:00 of that day).
        private static long Seconds(DateTime date)
        {
            long seconds = ABO.WL(date);
            return seconds == 0L ? 0L : seconds - 8L * 3600L;
        }

        // The path as the library keeps it, the form SLO.LoadTracks undoes: a path on the device's
        // drive (ZDO.ZL is its root) as the marker, then the path from the root with ':'
        // separators; any other path (WWO's photo paths, already device-relative) as it is, and
        // a missing or empty one as empty.
        private static string DevicePath(string path)
        {
            string root = string.IsNullOrEmpty(path) ? string.Empty : Path.GetPathRoot(path);
            if (root.Length <= 1)
            {
                return path ?? string.Empty;
            }
            return UBO.I(13459) + path.Substring(root.Length).Replace(Path.DirectorySeparatorChar, ':');
        }

        private static string Tag(BDO track, DSV key)
        {
            string value;
            return track.WF.TryGetValue(key, out value) && value != null ? value : string.Empty;
        }
    }
}
