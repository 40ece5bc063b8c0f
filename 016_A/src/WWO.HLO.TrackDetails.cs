/*
 * Writes one device track's details into three SQLite connections (libraryDb, dynamicDb and
 * extraDb), keeping ordered lookup tables renumbered in steps of 100 as it goes. XL picks or
 * inserts the track's composer and shifts the records that follow it. ZL and HL fill the title
 * order and series order that AL then binds, with the rest of the track, into one 40-parameter
 * row, before AL writes follow-up rows and calls TL for kind tags. IL resolves or creates a
 * location kind, then calls JL for the base location, before writing the location row. AL reads
 * ComposerId and ComposerOrder, which only XL sets here, so XL must run before AL for those values
 * to reach the row.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

namespace A
{
    internal partial class WWO : PDO, ZUV, IDisposable
    {
        private partial class HLO
        {
            /// <summary>
            /// Sets track.ComposerId and ComposerOrder in one of three ways. With an empty MK, the
            /// track uses the single row that yf(native: true) finds, or a new record built on the
            /// spot. With a name that already has exactly one row, it takes that row's values.
            /// Otherwise a new composer is ranked among all existing ones and every record from its
            /// position on is renumbered and saved.
            /// </summary>
            private void XL(DeviceTrack track)
            {
                // Null unless the native query returns exactly one row, so zero or several matches
                // both count as no record.
                RenumberedRecord eLO = yf(native: true);
                if (eLO != null)
                {
                    // This version's two-argument forms pass no flag; WWO.HLO.AlbumsArtistsGenres.cs passes false for
                    // the same statement (SV there), so QueryHelper is given false.
                    QueryHelper.Execute(libraryDb, ZLO.CV, false);
                }
                if (string.IsNullOrEmpty(track.MK))
                {
                    if (eLO == null)
                    {
                        // Only reached when no native record exists, so the new record's Id is
                        // derived from VL: for example, VL() = 500 gives (500 + 100) / 100 = 6
                        // through integer division.
                        eLO = new RenumberedRecord();
                        eLO.Id = (VL() + 100) / 100;
                        eLO.Flag1 = true;
                        eLO.Name = UBO.I(22213);
                        eLO.SortName = UBO.I(22213);
                        eLO.NameOrder = 4294967295L;
                    }
                    // The composer id is on the id scale while the order is on the ×100 scale, so
                    // the same VL() = 500 gives Id 6 but ComposerOrder 600.
                    track.ComposerId = eLO.Id;
                    track.ComposerOrder = VL() + 100;
                    // SaveComposer writes NewId and NewNameOrder, not Id and NameOrder, so both
                    // must be copied over before the save or stale defaults would be written.
                    eLO.NewId = eLO.Id;
                    eLO.NewNameOrder = eLO.NameOrder;
                    // The flag is OR-ed, so once a DL-kind track has set it, later tracks of other
                    // kinds leave it set.
                    eLO.Flag2 |= track.DI == LDO.DL;
                    SaveComposer(eLO);
                }
                else
                {
                    // An exact name lookup. Zero matches and duplicate matches both lead to
                    // inserting a new composer.
                    RenumberedRecord eLO2 = yf(native: false, name: track.MK);
                    if (eLO2 != null)
                    {
                        track.ComposerId = eLO2.Id;
                        // NameOrder is stored as a long, and the cast truncates any value beyond
                        // the int range.
                        track.ComposerOrder = (int)eLO2.NameOrder;
                        // The update runs only when the flag changes from false to true, so repeat
                        // DL tracks cause no further writes.
                        if (!eLO2.Flag2 && track.DI == LDO.DL)
                        {
                            eLO2.Flag2 = true;
                            string value = string.Format(ZLO.BO, 1, eLO2.Id);
                            QueryHelper.Execute(libraryDb, value, false);
                        }
                    }
                    else
                    {
                        // The provisional Id here is replaced below by the rank the new composer
                        // gets once sorted.
                        ALO aLO = new ALO();
                        aLO.vj = new RenumberedRecord();
                        aLO.vj.Flag2 = track.DI == LDO.DL;
                        aLO.vj.Id = (VL() + 100) / 100;
                        aLO.vj.Flag1 = false;
                        aLO.vj.Name = track.MK;
                        aLO.vj.SortName = track.ComposerSort;
                        // xj returns the stored composers without the new one. The new record is
                        // added only to the sorted UDO copy, so that its rank can be found without
                        // reordering xj's list.
                        List<RenumberedRecord> list = xj();
                        List<UDO> list2 = list.ConvertAll<UDO>(composer => composer);
                        list2.Add(aLO.vj);
                        // DLO decides the rank. FindIndex then locates the new record in the
                        // sorted copy through aLO's predicate.
                        list2.Sort(new DLO());
                        int num = list2.FindIndex(aLO.I);
                        if (num != -1)
                        {
                            // Rank becomes both id and order: with three stored composers and the
                            // new one sorting second, num = 1 gives Id 2 and order 200.
                            aLO.vj.NewId = num + 1;
                            aLO.vj.Id = num + 1;
                            aLO.vj.NameOrder = (num + 1) * 100;
                            aLO.vj.NewNameOrder = (num + 1) * 100;
                            track.ComposerId = aLO.vj.NewId;
                            track.ComposerOrder = (int)aLO.vj.NewNameOrder;
                        }
                        else
                        {
                            // Reached only if the predicate no longer finds the added record after
                            // sorting. Nothing has been written for the new composer at that
                            // point.
                            throw new ArgumentException(UBO.I(22246));
                        }
                        // Runs before any composer row is saved, with the new Id as its only
                        // argument.
                        QueryHelper.Execute(libraryDb, string.Format(ZLO.UV, aLO.vj.Id), true);
                        // Inserting at the rank puts the new record at index Id − 1 of xj's list,
                        // so the records after it are the ones whose numbers move up by one.
                        list.Insert(aLO.vj.Id - 1, aLO.vj);
                        bool flag = true;
                        // Records before the insert point are skipped entirely and keep their
                        // stored rows. Only the new record and those after it are saved.
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (i >= aLO.vj.Id - 1)
                            {
                                RenumberedRecord eLO3 = list[i];
                                // Following the earlier example, the list [c0, new, c1, c2] gives
                                // c1 NewId 3 and order 300, and c2 NewId 4 and order 400. Records
                                // read by xz have no NewId of their own, so each must be set here
                                // before saving.
                                if (i > aLO.vj.Id - 1)
                                {
                                    eLO3.NewId = i + 1;
                                    eLO3.NewNameOrder = (i + 1) * 100;
                                    flag = false;
                                }
                                // The new record is saved with the NewId and NewNameOrder set from
                                // its rank. The shifted records are saved with the values just
                                // assigned.
                                SaveComposer(eLO3);
                            }
                        }
                        // flag stays true only when nothing followed the new composer, that is,
                        // when no existing record was renumbered.
                        string value2 = string.Format(ZLO.QO, aLO.vj.NewId);
                        QueryHelper.Execute(libraryDb, value2, flag);
                    }
                    // The native record found at the start is saved again with an id recomputed
                    // from VL after the insert, while its order stays as read.
                    if (eLO != null)
                    {
                        eLO.NewId = (VL() + 100) / 100;
                        eLO.NewNameOrder = eLO.NameOrder;
                        SaveComposer(eLO);
                    }
                }
            }

            /// <summary>
            /// Writes a composer from its New* fields, plus Name, SortName and both flags stored as
            /// 1 or 0. Callers therefore set NewId and NewNameOrder first, as every call in this
            /// class does.
            /// </summary>
            private void SaveComposer(RenumberedRecord composer)
            {
                List<SQLiteParameter> list = new List<SQLiteParameter>();
                list.Add(new SQLiteParameter(UBO.I(19809), composer.NewId));
                list.Add(new SQLiteParameter(UBO.I(20539), composer.Name));
                list.Add(new SQLiteParameter(UBO.I(19781), composer.NewNameOrder));
                list.Add(new SQLiteParameter(UBO.I(22261), composer.SortName));
                list.Add(new SQLiteParameter(UBO.I(22129), composer.Flag1 ? 1 : 0));
                list.Add(new SQLiteParameter(UBO.I(22146), composer.Flag2 ? 1 : 0));
                QueryHelper.Execute(libraryDb, ZLO.LO, list.ToArray(), false);
            }

            /// <summary>
            /// In native mode it runs a parameterless query and ignores name. Otherwise it binds
            /// name as the only parameter. Either way the result is mapped through xz only when
            /// exactly one row comes back.
            /// </summary>
            private RenumberedRecord yf(bool native, string name = "")
            {
                List<Dictionary<string, object>> list = ZPO.I;
                if (native)
                {
                    string commandText = ZLO.EV;
                    list = QueryHelper.SelectRows(libraryDb, commandText, showItemColumns);
                }
                else
                {
                    List<SQLiteParameter> list2 = new List<SQLiteParameter>();
                    list2.Add(new SQLiteParameter(UBO.I(20539), name));
                    list = QueryHelper.SelectRows(libraryDb, ZLO.YV, list2.ToArray(), showItemColumns);
                }
                // A null result, no rows and several rows are all treated the same, as not found.
                if (list == null || list.Count != 1)
                {
                    return null;
                }
                RenumberedRecord eLO = xz(list[0]);
                return eLO;
            }

            /// <summary>
            /// Maps every row of the composer query in the order the query returns them. A null
            /// result gives an empty list rather than null, so XL can always insert into it.
            /// </summary>
            private List<RenumberedRecord> xj()
            {
                List<Dictionary<string, object>> list = QueryHelper.SelectRows(libraryDb, ZLO.GV, showItemColumns);
                List<RenumberedRecord> list2 = new List<RenumberedRecord>();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        RenumberedRecord item = xz(list[i]);
                        list2.Add(item);
                    }
                }
                return list2;
            }

            /// <summary>
            /// Builds a record from one result row, leaving NewId and NewNameOrder at their
            /// defaults. A missing column key or a value that Convert cannot turn into a number
            /// throws instead of returning a partial record.
            /// </summary>
            private RenumberedRecord xz(Dictionary<string, object> row)
            {
                RenumberedRecord eLO = new RenumberedRecord();
                // Both flags are true only for a stored value of exactly 1, so any other number
                // reads as false.
                eLO.Flag2 = (Convert.ToInt32(row[UBO.I(22064)]) == 1);
                eLO.Id = Convert.ToInt32(row[UBO.I(14496)]);
                eLO.Flag1 = (Convert.ToInt32(row[UBO.I(21342)]) == 1);
                eLO.Name = row[UBO.I(20379)].ToString();
                eLO.NameOrder = Convert.ToInt64(row[UBO.I(21302)]);
                eLO.SortName = row[UBO.I(21323)].ToString();
                return eLO;
            }

            /// <summary>
            /// The single integer from this query is what XL derives composer ids and orders from,
            /// on the ×100 order scale.
            /// </summary>
            private int VL()
            {
                int result = QueryHelper.ExecuteInt32(libraryDb, ZLO.KV, UBO.I(20550), true);
                return result;
            }

            /// <summary>
            /// Chooses one of four statements by media kind and formats the file size into it. An
            /// unlisted kind throws before anything is executed.
            /// </summary>
            private void NL(DeviceTrack track)
            {
                string text = string.Empty;
                // BDO's JU formatted here is taken for its number, FileSize (guess: CCV sets it from the
                // stream's length; the string JU is the comment).
                if (track.MediaKind == WUV.BL)
                {
                    text = string.Format(ZLO.VO, track.FileSize);
                }
                else if (track.MediaKind == WUV.VL || track.MediaKind == WUV.DL)
                {
                    text = string.Format(ZLO.SO, track.FileSize);
                }
                else if (track.MediaKind == WUV.PL || track.MediaKind == WUV.WL)
                {
                    text = string.Format(ZLO.OO, track.FileSize);
                }
                else
                {
                    // Only Z, LL, OL and QL share the last statement. Every kind not named in this
                    // chain is rejected here.
                    if (track.MediaKind != WUV.Z && track.MediaKind != WUV.LL && track.MediaKind != WUV.OL && track.MediaKind != WUV.QL)
                    {
                        throw new ArgumentException(UBO.I(20567));
                    }
                    text = string.Format(ZLO.PO, track.FileSize);
                }
                QueryHelper.Execute(libraryDb, text, false);
            }

            /// <summary>
            /// Resolves the location kind id for the track's file extension, creating that kind in
            /// libraryDb when no single match exists. It then resolves the base location and writes
            /// the location row to dynamicDb.
            /// </summary>
            private void IL(DeviceTrack track)
            {
                bool flag = true;
                // The flag passed on below stays true only when the ZLO.I count is nonzero and the
                // ZLO.XO count is zero. Any other combination clears it.
                int num = QueryHelper.ExecuteInt32(libraryDb, ZLO.XO, UBO.I(19635), true);
                if (QueryHelper.ExecuteInt32(libraryDb, ZLO.I, UBO.I(19635), true) == 0 || num != 0)
                {
                    flag = false;
                }
                // Path.GetExtension keeps the leading dot and gives an empty string when the path
                // has no extension.
                string fileKind = MediaFileHelper.GetVideoKindName(Path.GetExtension(track.TL), flag);
                IdNamePair cLO = FindLocationKind(fileKind);
                if (cLO != null)
                {
                    track.LocationKindId = cLO.Id;
                }
                else
                {
                    // A new kind takes the value yi returns plus one, and is inserted before the
                    // track refers to it.
                    track.LocationKindId = yi(native: true) + 1;
                    SQLiteParameter[] array = HPO.I(2);
                    array[0] = new SQLiteParameter(UBO.I(19809), track.LocationKindId);
                    array[1] = new SQLiteParameter(UBO.I(21074), fileKind);
                    SQLiteParameter[] value = array;
                    QueryHelper.Execute(libraryDb, ZLO.ZO, value, false);
                }
                // Must run before the format below, because that statement embeds BaseLocationId,
                // which JL assigns.
                JL(track);
                // HL is FileTypeId (the extension as a number) and BDO's long JU the file size (guess).
                string commandText = string.Format(ZLO.GO, track.NL, track.BaseLocationId, track.Location, track.FileTypeId, track.LocationKindId, ABO.OL(track.QW), track.FileSize);
                QueryHelper.Execute(dynamicDb, commandText, false);
            }

            /// <summary>
            /// Reuses the base location when dynamicDb holds exactly one. Otherwise it takes
            /// yi(native: false) as the id, without adding one as IL does, and inserts it with a
            /// fixed name.
            /// </summary>
            private void JL(DeviceTrack track)
            {
                IdNamePair cLO = FindLocationKind(string.Empty, native: false);
                if (cLO != null)
                {
                    track.BaseLocationId = cLO.Id;
                    return;
                }
                int num = yi(native: false);
                string text = UBO.I(22274);
                track.BaseLocationId = num;
                string value = string.Format(ZLO.HO, num, text);
                QueryHelper.Execute(dynamicDb, value, false);
            }

            /// <summary>
            /// The native branch matches kind by parameter in libraryDb. The other branch queries
            /// dynamicDb without parameters and ignores kind. Both return a pair only when exactly
            /// one row comes back.
            /// </summary>
            private IdNamePair FindLocationKind(string kind, bool native = true)
            {
                if (native)
                {
                    SQLiteParameter[] array = HPO.I(1);
                    array[0] = new SQLiteParameter(UBO.I(21074), kind);
                    SQLiteParameter[] pPDO = array;
                    List<Dictionary<string, object>> list = QueryHelper.SelectRows(libraryDb, ZLO.MO, pPDO, UBO.I(22083), UBO.I(20530));
                    if (list != null && list.Count == 1)
                    {
                        int num = Convert.ToInt32(list[0][UBO.I(22083)]);
                        string text = list[0][UBO.I(20530)].ToString();
                        return new IdNamePair(num, text);
                    }
                }
                else
                {
                    List<Dictionary<string, object>> list2 = QueryHelper.SelectRows(dynamicDb, ZLO.AO, UBO.I(22083), UBO.I(22311));
                    if (list2 != null && list2.Count == 1)
                    {
                        int num2 = Convert.ToInt32(list2[0][UBO.I(22083)]);
                        string text2 = list2[0][UBO.I(22311)].ToString();
                        return new IdNamePair(num2, text2);
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the one integer from the chosen connection's query, with libraryDb for
            /// native and dynamicDb otherwise.
            /// </summary>
            private int yi(bool native = true)
            {
                int result = 0;
                if (native)
                {
                    result = QueryHelper.ExecuteInt32(libraryDb, ZLO.JO, UBO.I(22320), true);
                }
                else
                {
                    result = QueryHelper.ExecuteInt32(dynamicDb, ZLO.TO, UBO.I(22320), true);
                }
                return result;
            }

            /// <summary>
            /// ZL and HL run first, because the parameter array reads TitleOrder and
            /// SeriesNameOrder, which they assign. The main row is written before its dependent
            /// rows, and TL runs last.
            /// </summary>
            private void AL(DeviceTrack track)
            {
                ZL(track);
                HL(track);
                SQLiteParameter[] array = HPO.I(40);
                array[0] = new SQLiteParameter(UBO.I(19839), track.NL);
                array[1] = new SQLiteParameter(UBO.I(21074), (int)track.MediaKind);
                // A negative converted date is replaced by the current time, so the row never
                // stores a negative timestamp here.
                long num = ABO.OL(track.BW);
                if (num < 0)
                {
                    num = ABO.OL(DateTime.Now);
                }
                array[2] = new SQLiteParameter(UBO.I(22331), num);
                array[3] = new SQLiteParameter(UBO.I(22358), track.BI);
                // DL and VL tracks get 0 and every other kind gets 1, and the same value fills two
                // parameters.
                int num2 = (track.DI == LDO.DL || track.DI == LDO.VL) ? 0 : 1;
                array[4] = new SQLiteParameter(UBO.I(22369), num2);
                array[5] = new SQLiteParameter(UBO.I(22392), num2);
                // The int TU (2 for no artwork, as WWO.IL reads it) is StateCode; HU the artwork id.
                array[6] = new SQLiteParameter(UBO.I(22423), track.StateCode);
                array[7] = new SQLiteParameter(UBO.I(22452), track.HU);
                array[8] = new SQLiteParameter(UBO.I(22473), track.FN);
                array[9] = new SQLiteParameter(UBO.I(22490), track.XK);
                array[10] = new SQLiteParameter(UBO.I(22515), track.NK);
                array[11] = new SQLiteParameter(UBO.I(22538), track.AK);
                array[12] = new SQLiteParameter(UBO.I(22561), track.TK);
                array[13] = new SQLiteParameter(UBO.I(22582), track.GenreId);
                array[14] = new SQLiteParameter(UBO.I(22599), track.AlbumId);
                array[15] = new SQLiteParameter(UBO.I(22616), track.AlbumArtistId);
                array[16] = new SQLiteParameter(UBO.I(22635), track.ComposerId);
                // Each optional text falls back to BOO.I when it is null or empty, so empty and
                // missing strings are stored alike.
                array[17] = new SQLiteParameter(UBO.I(19622), (!string.IsNullOrEmpty(track.IB)) ? track.IB : BOO.I);
                array[18] = new SQLiteParameter(UBO.I(22658), (!string.IsNullOrEmpty(track.LI)) ? track.LI : BOO.I);
                array[19] = new SQLiteParameter(UBO.I(22673), (!string.IsNullOrEmpty(track.WI)) ? track.WI : BOO.I);
                array[20] = new SQLiteParameter(UBO.I(22686), (!string.IsNullOrEmpty(track.RK)) ? track.RK : BOO.I);
                array[21] = new SQLiteParameter(UBO.I(22711), (!string.IsNullOrEmpty(track.MK)) ? track.MK : BOO.I);
                array[22] = new SQLiteParameter(UBO.I(22730), (!string.IsNullOrEmpty(track.SortName)) ? track.SortName : BOO.I);
                array[23] = new SQLiteParameter(UBO.I(22751), (!string.IsNullOrEmpty(track.ArtistSort)) ? track.ArtistSort : BOO.I);
                array[24] = new SQLiteParameter(UBO.I(22774), (!string.IsNullOrEmpty(track.TU)) ? track.TU : BOO.I);
                array[25] = new SQLiteParameter(UBO.I(22795), (!string.IsNullOrEmpty(track.AlbumArtistSort)) ? track.AlbumArtistSort : BOO.I);
                array[26] = new SQLiteParameter(UBO.I(22828), (!string.IsNullOrEmpty(track.ComposerSort)) ? track.ComposerSort : BOO.I);
                array[27] = new SQLiteParameter(UBO.I(22855), track.TitleOrder);
                array[28] = new SQLiteParameter(UBO.I(22878), track.TrackArtistOrder);
                array[29] = new SQLiteParameter(UBO.I(22903), track.AlbumOrder);
                array[30] = new SQLiteParameter(UBO.I(22926), track.GenreOrder);
                array[31] = new SQLiteParameter(UBO.I(22949), track.ComposerOrder);
                array[32] = new SQLiteParameter(UBO.I(22978), track.AlbumArtistOrder);
                array[33] = new SQLiteParameter(UBO.I(23013), track.SeriesNameOrder);
                array[34] = new SQLiteParameter(UBO.I(23038), (!string.IsNullOrEmpty(track.Comment)) ? track.Comment : BOO.I);
                array[35] = new SQLiteParameter(UBO.I(23055), (!string.IsNullOrEmpty(track.Grouping)) ? track.Grouping : BOO.I);
                array[36] = new SQLiteParameter(UBO.I(23074), (!string.IsNullOrEmpty(track.BT)) ? track.BT : BOO.I);
                array[37] = new SQLiteParameter(UBO.I(23099), track.TrackArtistId);
                array[38] = new SQLiteParameter(UBO.I(23128), track.PhysicalOrder);
                // Same rule as the earlier date: a negative result becomes the current time.
                long num3 = ABO.OL(track.UE);
                if (num3 < 0)
                {
                    num3 = ABO.OL(DateTime.Now);
                }
                array[39] = new SQLiteParameter(UBO.I(23157), num3);
                // The track's FileKindCode (301/502/701, the audio format code) and CalculatedSize (duration
                // times sample rate: the length in samples) stand for its ZU and JU here (guess from the
                // columns this row holds: id, format, bit rate, sample rate, length and three zeros).
                string commandText = string.Format(ZLO.EO, track.NL, track.FileKindCode, track.SK, track.VK, track.CalculatedSize, 0, 0, 0);
                string commandText2 = string.Format(ZLO.KO, track.NL);
                // The parameterized main row goes to libraryDb first, then the formatted row to
                // libraryDb and another to extraDb, all keyed by track.NL.
                QueryHelper.Execute(libraryDb, ZLO.YO, array, false);
                QueryHelper.Execute(libraryDb, commandText, false);
                QueryHelper.Execute(extraDb, commandText2, false);
                // Only tracks whose LW is WDO.DL get this row. OL tracks use LI and ArtistSort,
                // and all others use IB with BOO.I as the second text.
                if (track.LW == WDO.DL)
                {
                    List<SQLiteParameter> list = new List<SQLiteParameter>();
                    list.Add(new SQLiteParameter(UBO.I(19809), track.NL));
                    list.Add(new SQLiteParameter(UBO.I(20539), (track.DI != LDO.OL) ? track.IB : track.LI));
                    list.Add(new SQLiteParameter(UBO.I(23184), (track.DI != LDO.OL) ? BOO.I : track.ArtistSort));
                    QueryHelper.Execute(libraryDb, ZLO.FO, list.ToArray(), false);
                }
                // Only WL and BL tracks get this extra dated row.
                if (track.DI == LDO.WL || track.DI == LDO.BL)
                {
                    string commandText3 = string.Format(ZLO.CO, track.NL, ABO.OL(track.UE));
                    QueryHelper.Execute(libraryDb, commandText3, false);
                }
                string commandText4 = string.Format(ZLO.UO, track.NL, ABO.OL(track.IK), ABO.OL(track.UE));
                QueryHelper.Execute(libraryDb, commandText4, false);
                TL(track);
            }

            /// <summary>
            /// Collects zero, one or two fixed strings by media kind and joins them into one
            /// statement limited to track.NL. Kinds with no case add nothing, and no statement runs
            /// for them.
            /// </summary>
            private void TL(DeviceTrack track)
            {
                List<string> list = new List<string>();
                switch (track.MediaKind)
                {
                    case WUV.QL:
                        list.Add(UBO.I(23203));
                        break;
                    case WUV.Z:
                        list.Add(UBO.I(23230));
                        break;
                    case WUV.OL:
                        list.Add(UBO.I(23245));
                        break;
                    case WUV.PL:
                        list.Add(UBO.I(23245));
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.LL:
                        list.Add(UBO.I(23314));
                        break;
                    case WUV.WL:
                        list.Add(UBO.I(23314));
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.DL:
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.BL:
                        list.Add(UBO.I(23285));
                        break;
                    case WUV.VL:
                        list.Add(UBO.I(23335));
                        break;
                }
                string value = UBO.I(23356);
                // Each entry is joined with one suffix, and the final one with another. PL, for
                // example, gives its first entry UBO.I(23400) and its second UBO.I(23389).
                for (int i = 0; i < list.Count; i++)
                {
                    value = ((i == list.Count - 1) ? MVO.I(value, list[i], UBO.I(23389)) : MVO.I(value, list[i], UBO.I(23400)));
                }
                if (list.Count != 0)
                {
                    value = LVO.I(value, string.Format(UBO.I(20979), track.NL));
                    QueryHelper.Execute(libraryDb, value, false);
                }
            }

            /// <summary>
            /// Assigns SeriesNameOrder from four counts, read once up front, following rules that
            /// differ for WL and OL tracks. Some branches also execute ZLO.SP with the base they
            /// used.
            /// </summary>
            private void HL(DeviceTrack track)
            {
                int num = QueryHelper.ExecuteInt32(libraryDb, ZLO.LP, UBO.I(23413), true);
                int num2 = QueryHelper.ExecuteInt32(libraryDb, ZLO.WP, UBO.I(23436), true);
                int num3 = QueryHelper.ExecuteInt32(libraryDb, ZLO.OP, UBO.I(23436), true);
                int num4 = QueryHelper.ExecuteInt32(libraryDb, ZLO.BP, UBO.I(23436), true);
                // For every kind except WL and OL, a nonzero first count wins. Otherwise the
                // second count, or else the fourth, plus 100 is used, and 100 when all are zero.
                if (track.DI != LDO.WL && track.DI != LDO.OL)
                {
                    if (num != 0)
                    {
                        track.SeriesNameOrder = num;
                    }
                    else if (num4 != 0)
                    {
                        track.SeriesNameOrder = (num2 == 0) ? num4 + 100 : num2 + 100;
                    }
                    else
                    {
                        track.SeriesNameOrder = 100;
                    }
                }
                else if (!string.IsNullOrEmpty(track.Grouping) || track.DI == LDO.OL)
                {
                    // WL with a non-empty Grouping looks for an order already used by the same
                    // genre, grouping and album, and only on a miss takes the third count plus
                    // 100.
                    if (track.DI != LDO.OL)
                    {
                        List<SQLiteParameter> list = new List<SQLiteParameter>();
                        list.Add(new SQLiteParameter(UBO.I(23465), track.GenreId));
                        list.Add(new SQLiteParameter(UBO.I(23474), track.Grouping));
                        list.Add(new SQLiteParameter(UBO.I(23487), track.AlbumId));
                        int num5 = QueryHelper.ExecuteInt32(libraryDb, ZLO.VP, list.ToArray(), UBO.I(23413), true);
                        if (num5 != 0)
                        {
                            track.SeriesNameOrder = num5;
                        }
                        else
                        {
                            track.SeriesNameOrder = num3 + 100;
                            string value = string.Format(ZLO.SP, num3);
                            QueryHelper.Execute(libraryDb, value, true);
                        }
                    }
                    else
                    {
                        // For OL, a zero from this query falls back to the first count minus 100.
                        // For example, with the first count at 500 the base is 400, the order 500,
                        // and ZLO.SP is formatted with 400.
                        int num6 = QueryHelper.ExecuteInt32(libraryDb, ZLO.PP, string.Empty, true);
                        if (num6 == 0)
                        {
                            num6 = ((num != 0) ? (num - 100) : 0);
                        }
                        track.SeriesNameOrder = num6 + 100;
                        string value2 = string.Format(ZLO.SP, num6);
                        QueryHelper.Execute(libraryDb, value2, true);
                    }
                }
                else if (num2 != 0)
                {
                    // WL with an empty Grouping takes the first nonzero of the second, first and
                    // third counts, adding 100 only to the third.
                    track.SeriesNameOrder = num2;
                }
                else if (num != 0)
                {
                    track.SeriesNameOrder = num;
                }
                else if (num3 != 0)
                {
                    track.SeriesNameOrder = num3 + 100;
                }
                else
                {
                    track.SeriesNameOrder = 100;
                }
            }

            /// <summary>
            /// Ranks the track among every stored sort name. TitleOrder is its position times 100,
            /// and the resulting order is passed to ZLO.NP.
            /// </summary>
            private void ZL(DeviceTrack track)
            {
                TLO tLO = new TLO();
                tLO.vk = track;
                string selectSql = UBO.I(23496);
                // Only the SortName of each stored value is copied into a placeholder track, since
                // that is all the sort needs from them.
                List<object> list = QueryHelper.SelectColumn(libraryDb, selectSql, UBO.I(19745));
                List<DeviceTrack> list2 = new List<DeviceTrack>();
                foreach (object item2 in list)
                {
                    DeviceTrack uCV = new DeviceTrack();
                    uCV.SortName = item2.ToString();
                    list2.Add(uCV);
                }
                List<UDO> list3 = list2.ConvertAll<UDO>(item => item);
                list3.Add(tLO.vk);
                list3.Sort(new DLO());
                // With four stored names and the track sorting third, the index is 2 and
                // TitleOrder becomes 300. A missing index throws and leaves TitleOrder unset.
                int num = list3.FindIndex(tLO.I);
                if (num != -1)
                {
                    tLO.vk.TitleOrder = (num + 1) * 100;
                    string sql = string.Format(ZLO.NP, tLO.vk.TitleOrder);
                    QueryHelper.Execute(libraryDb, sql, true);
                    return;
                }
                throw new ArgumentException(UBO.I(23593));
            }

            /// <summary>
            /// Reports whether the connections can be used. When all three are null, it waits for
            /// isOpen, which has to be set from elsewhere.
            /// </summary>
            private bool yg()
            {
                if (libraryDb == null && dynamicDb == null && extraDb == null)
                {
                    int num = 0;
                    if (isOpen)
                    {
                        return true;
                    }
                    // Polls every 200 ms and gives up after 300 tries, about one minute, returning
                    // whatever isOpen holds then.
                    while (!isOpen)
                    {
                        Thread.Sleep(200);
                        num++;
                        if (num == 300)
                        {
                            break;
                        }
                    }
                    return isOpen;
                }
                // With at least one connection set, it needs libraryDb and dynamicDb present and
                // extraDb not to be the same object as TPO.I.
                return libraryDb != null && dynamicDb != null && !ReferenceEquals(extraDb, TPO.I);
            }

            /// <summary>
            /// Maps a kind to a filter. Four kinds format a fixed number into kindFormat, three
            /// append a fixed string to baseClause, and the remaining listed values return
            /// baseClause unchanged.
            /// </summary>
            private string GetMediaKindClause(LDO kind, string baseClause, string kindFormat, string reserved)
            {
                switch (kind)
                {
                    case LDO.QL:
                        return string.Format(kindFormat, 8);
                    case LDO.DL:
                        return string.Format(kindFormat, 1);
                    case LDO.BL:
                        return LVO.I(baseClause, UBO.I(23604));
                    case LDO.WL:
                        return LVO.I(baseClause, UBO.I(23700));
                    case LDO.LL:
                        return string.Format(kindFormat, 2);
                    case LDO.VL:
                        return LVO.I(baseClause, UBO.I(23649));
                    case LDO.OL:
                        return string.Format(kindFormat, 64);
                    // Only Z and these two exact flag combinations pass baseClause through. Any
                    // other single value or combination reaches the default and throws.
                    case LDO.Z:
                    case LDO.DL | LDO.WL | LDO.QL | LDO.BL | LDO.VL:
                    case LDO.DL | LDO.LL | LDO.WL | LDO.QL | LDO.BL | LDO.VL | LDO.OL:
                        return baseClause;
                    default:
                        throw new ArgumentException(JVO.I(UBO.I(23743), kind));
                }
            }
        }
    }
}
