using System;

namespace A
{
    /// <summary>
    /// 016's wrapper over the native iTunesDB/PhotoDB engine's database object YCV, written from
    /// its callers (the library SLO, the iPhone library WWO, the device library JWO): each call
    /// hands its arguments on to the engine and gives back what the engine answers, turning the
    /// library's track records (BDO) into the engine's record (VCV) and back. The engine object is
    /// created by FCV from iMobileDevice.dll with class GUIDs read from UBO; neither is on these
    /// machines, so opening a database stops there.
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
            database = WOO.I(FCV.I(Type.GetTypeFromHandle(XVO.I())));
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
            record.Z = track.TL ?? string.Empty;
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

        private static string Tag(BDO track, DSV key)
        {
            string value;
            return track.WF.TryGetValue(key, out value) && value != null ? value : string.Empty;
        }
    }
}
