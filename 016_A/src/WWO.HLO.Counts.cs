/*
 * Keeps count, flag and ordering columns of the SQLite libraryDb in step with tracks, inserts
 * album artist and album rows, and rewrites plist playlist files in databaseDirectory. The count
 * readers select one row by a bound id and throw ArgumentException unless exactly one row comes
 * back. WL and QL use those counts either to delete a composer or genre row (for composers, also
 * shifting the ids and orders of later rows down) or to update its flag columns. BL and VL place a
 * track under an album artist and an album, reusing a found row or inserting a new one whose order
 * is its sorted position times 100, with the shifting statements run before the row is written. VL
 * reads track.AlbumArtistOrder and track.RealAlbumArtistId, which BL assigns, so BL must run first
 * for a track. LL(long) edits the item lists of matching playlist files, writes them back through
 * device, and collects their playlist ids in itemIds.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using FRX = ZALRELIN.Serialization.NSDictionary;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;

namespace A
{
    internal partial class WWO
    {
        private partial class HLO
        {
            /// <summary>
            /// Fills four counters from the single row that ZLO.CS returns for id. Values are read
            /// by column key, so the order of the column array (h, a, s, d) need not match the
            /// order of the ref parameters (h, a, d, s). A null result, zero rows or several rows
            /// all throw ArgumentException, and then none of the refs is changed.
            /// </summary>
            private void I(ref int hCount, ref int aCount, ref int dCount, ref int sCount, int id)
            {
                // Binds the id as a parameter under the same name that both Z count readers use,
                // instead of formatting it into the SQL text.
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] order = new string[] { UBO.I(20705), UBO.I(20724), UBO.I(20739), UBO.I(20804) };

                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, ZLO.CS, parameters, order);
                if (ret != null && ret.Count == 1)
                {
                    hCount = Convert.ToInt32(ret[0][UBO.I(20705)]);//hcount
                    aCount = Convert.ToInt32(ret[0][UBO.I(20724)]);//acount
                    sCount = Convert.ToInt32(ret[0][UBO.I(20739)]);//scount
                    dCount = Convert.ToInt32(ret[0][UBO.I(20804)]);//dcount
                }
                else
                {
                    throw new ArgumentException(UBO.I(20825));
                }
            }

            /// <summary>
            /// Formats id straight into ZLO.KS and maps the row with xx. It returns a record only
            /// for exactly one row; a null result, no row or several rows all give null.
            /// </summary>
            private IntIdRecord I(int id)
            {
                string sql = string.Format(ZLO.KS, id);
                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, sql, playlistColumns);

                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        IntIdRecord pa = xx(ret[0]);
                        return pa;
                    }
                }
                return null;
            }

            /// <summary>
            /// Looks up a record by a long id through ZLO.FS. It returns null without querying for
            /// ids below 100, so 99 gives null while 100 runs the query; otherwise it gives a
            /// record only when exactly one row matches.
            /// </summary>
            private IntIdRecord xa(long id)
            {
                if (id < 100)
                {
                    return null;
                }
                string sql = string.Format(ZLO.FS, id);
                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, sql, playlistColumns);
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        IntIdRecord pa = xx(ret[0]);
                        return pa;
                    }
                }
                return null;
            }

            /// <summary>
            /// Writes one row through ZLO.DX. first and second are reduced to 0/1 flags (5 becomes
            /// 1; 0 and -3 become 0), while third is passed as given.
            /// </summary>
            private void DL(int first, int second, int third, int id)
            {
                string sql = string.Format(ZLO.DX, first > 0 ? 1 : 0, second > 0 ? 1 : 0, third, id);
                QueryHelper.Execute(libraryDb, sql, false);
            }

            /// <summary>
            /// Runs ZLO.LX for the id. When reorder is set it also runs ZLO.WX, which is not
            /// formatted with the id.
            /// </summary>
            private void I(int id, bool reorder)
            {
                string sql = string.Format(ZLO.LX, id);
                QueryHelper.Execute(libraryDb, sql, false);
                if (reorder)
                {
                    QueryHelper.Execute(libraryDb, ZLO.WX, true);
                }
            }

            private void WL(DeviceTrack track)
            {
                // The composer row must exist. xt returns null when the lookup does not give
                // exactly one row, and composer.Id is read below without a check.
                RenumberedRecord composer = xt(track.ComposerId);

                int hCount = 0;
                int sCount = 0;
                // Throws ArgumentException unless the count query gives exactly one row, so a
                // missing count row stops the method before anything is deleted.
                Z(ref hCount, ref sCount, composer.Id);

                // A zero sCount deletes the composer row. Any other value only updates its flag,
                // which happens when hCount is zero.
                if (sCount == 0)
                {
                    string sql = string.Format(ZLO.VX, composer.Id);
                    QueryHelper.Execute(libraryDb, sql, false);
                    // Renumbering runs only for a composer whose NameOrder is not uint.MaxValue. A
                    // composer with that value is just deleted.
                    if (composer.NameOrder != uint.MaxValue)
                    {
                        // The list is read before the ZLO.UV statement runs. The loop below then
                        // saves each later row with its new values.
                        List<RenumberedRecord> ps = xj();

                        QueryHelper.Execute(libraryDb, string.Format(ZLO.UV, composer.Id), true);
                        for (int i = 0; i < ps.Count; i++)
                        {
                            RenumberedRecord p = ps[i];
                            // Each row after the removed id moves down by one id and 100 order
                            // steps. Example: if id 5 is removed, a row with id 7 and NameOrder
                            // 700 becomes id 6 with NameOrder 600. A row whose NameOrder is
                            // uint.MaxValue keeps that value and only gets the new id.
                            if (p.Id > composer.Id)
                            {
                                p.Id -= 1;
                                if (p.NameOrder != uint.MaxValue)
                                {
                                    p.NameOrder -= 100;
                                }
                                // NewId and NewNameOrder are set to the shifted values before
                                // SaveComposer, so the saved row carries the same values as Id and
                                // NameOrder.
                                p.NewId = p.Id;
                                p.NewNameOrder = p.NameOrder;
                                this.SaveComposer(p);
                            }
                        }

                        // This runs after every later row has been saved, and it is formatted with
                        // the id of the removed composer.
                        string reorderSql = string.Format(ZLO.WO, composer.Id);
                        QueryHelper.Execute(libraryDb, reorderSql, true);
                    }
                }
                else
                {
                    // LL is reached only when hCount is 0, so the flag it formats is 0 here.
                    // Example: hCount 0 makes count > 0 false, and ZLO.BX gets 0 and the composer
                    // id.
                    if (composer.Flag2 && hCount == 0)
                    {
                        LL(hCount, track.ComposerId);
                    }
                }
            }

            /// <summary>
            /// Loads one row through ZLO.OX and maps it with xz. The result is null unless exactly
            /// one row comes back.
            /// </summary>
            private RenumberedRecord xt(int id)
            {
                string sql = string.Format(ZLO.OX, id);
                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, sql, showItemColumns);
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        RenumberedRecord t = xz(ret[0]);
                        return t;
                    }
                }
                return null;
            }

            /// <summary>
            /// The two-counter form reads the h and s columns from the single row of ZLO.QX. Its
            /// ArgumentException text differs from the one in the four-counter readers, so a
            /// failure shows which lookup failed.
            /// </summary>
            private void Z(ref int hCount, ref int sCount, int id)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] columns = new string[] { UBO.I(20705), UBO.I(20739) };

                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, ZLO.QX, parameters, columns);
                if (ret != null && ret.Count == 1)
                {
                    hCount = Convert.ToInt32(ret[0][UBO.I(20705)]);
                    sCount = Convert.ToInt32(ret[0][UBO.I(20739)]);
                }
                else
                {
                    throw new ArgumentException(UBO.I(20882));
                }
            }

            /// <summary>
            /// Reduces count to a 0/1 flag before formatting ZLO.BX. For example, 3 gives 1 and 0
            /// gives 0.
            /// </summary>
            private void LL(int count, int id)
            {
                string sql = string.Format(ZLO.BX, count > 0 ? 1 : 0, id);
                QueryHelper.Execute(libraryDb, sql, false);
            }

            /// <summary>
            /// The genre record is dereferenced only in the sCount == 0 branch, so a failed lookup
            /// matters only when the genre row is about to be deleted.
            /// </summary>
            private void QL(DeviceTrack track)
            {
                GenreRecord genre = xu(track.GenreId);

                int hCount = 0;
                int wCount = 0;
                int dCount = 0;
                int sCount = 0;

                // first = true selects ZLO.SX. The else branch reads the counts again with ZLO.XX
                // and writes those second values, not the ones read here.
                Z(ref hCount, ref wCount, ref dCount, ref sCount, track.GenreId, true);

                if (sCount == 0)
                {
                    string sql = string.Format(ZLO.IX, track.GenreId);
                    QueryHelper.Execute(libraryDb, sql, false);
                    // Deletion follows the same rule as for composers: I(genre) runs only when
                    // LongValue is not uint.MaxValue.
                    if (genre.LongValue != uint.MaxValue)
                    {
                        I(genre);
                    }
                }
                else
                {
                    int otherHCount = 0;
                    int otherWCount = 0;
                    int otherDCount = 0;
                    int otherSCount = 0;
                    // Reads the counts again through the other query (first = false). WL then
                    // writes this h value as a 0/1 flag, with w and d unchanged.
                    Z(ref otherHCount, ref otherWCount, ref otherDCount, ref otherSCount, track.GenreId, false);
                    WL(otherHCount, otherWCount, otherDCount, track.GenreId);
                }
            }

            /// <summary>
            /// first chooses between ZLO.SX and ZLO.XX. Both are read through the same parameter
            /// and the same four column keys. Any row count other than one throws
            /// ArgumentException.
            /// </summary>
            private void Z(ref int hCount, ref int wCount, ref int dCount, ref int sCount, int id, bool first)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] order = new string[] { UBO.I(20705), UBO.I(20781), UBO.I(20739), UBO.I(20804) };
                
                List<Dictionary<string, Object>> ret = null;
                if (first)
                {
                    ret = QueryHelper.SelectRows(libraryDb, ZLO.SX, parameters, order);
                }
                else
                {
                    ret = QueryHelper.SelectRows(libraryDb, ZLO.XX, parameters, order);
                }

                if (ret != null && ret.Count == 1)
                {
                    hCount = Convert.ToInt32(ret[0][UBO.I(20705)]);//hcount
                    wCount = Convert.ToInt32(ret[0][UBO.I(20781)]);//wcount
                    sCount = Convert.ToInt32(ret[0][UBO.I(20739)]);//scount
                    dCount = Convert.ToInt32(ret[0][UBO.I(20804)]);//dcount
                }
                else
                {
                    throw new ArgumentException(UBO.I(20933));
                }
            }

            /// <summary>
            /// Loads one row through ZLO.PX with showColumns and maps it with xy. The result is
            /// null unless exactly one row comes back.
            /// </summary>
            private GenreRecord xu(int id)
            {
                string sql = string.Format(ZLO.PX, id);
                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, sql, showColumns);

                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        GenreRecord l = xy(ret[0]);
                        return l;
                    }
                }
                return null;
            }
            /// <summary>
            /// Only hCount is reduced to a 0/1 flag; wCount and dCount are written as given.
            /// Example: (3, 2, 0, 9) formats ZLO.NX with 1, 2, 0 and 9.
            /// </summary>
            private void WL(int hCount, int wCount, int dCount, int id)
            {
                string sql = string.Format(ZLO.NX, hCount > 0 ? 1 : 0, wCount, dCount, id);
                QueryHelper.Execute(libraryDb, sql, false);
            }

            /// <summary>
            /// Removes itemId from the item lists in every matching playlist file in databaseDirectory. An itemId
            /// of 0 empties every list instead. Each playlist whose file is rewritten has its id
            /// recorded once in itemIds.
            /// </summary>
            private void LL(long itemId)
            {
                DirectoryInfo dirinfo = new DirectoryInfo(databaseDirectory);
                // The search is limited to the top directory. Each file then also has to pass the
                // extension test and the name-prefix test below.
                FileInfo[] files = dirinfo.GetFiles(UBO.I(17322), SearchOption.TopDirectoryOnly);
                foreach (FileInfo file in files)
                {
                    // The extension is lowercased and checked with Contains, so the match ignores
                    // case and also accepts extensions that only contain the text.
                    if (file.Extension.ToLower().Contains(UBO.I(20968)))
                    {
                        if (file.Name.StartsWith(UBO.I(17337)))
                        {
                            XmlDocument doc = new XmlDocument();
                            // The resolver is set before Load, so it is in effect while the file
                            // is parsed.
                            doc.XmlResolver = MPO.I;
                            doc.Load(file.FullName);

                            FRX itemoper = new VMX(doc.OuterXml).g_.ContentDict;

                            // The file is used only when its dictionary has both keys: the
                            // playlist id key and the item-list key. Files without either key are
                            // skipped and not recorded.
                            if (itemoper.ContainsKey(UBO.I(20388)))
                            {
                                if (itemoper.ContainsKey(UBO.I(20450)))
                                {
                                    ArrayList pl = GPO.I(itemoper[UBO.I(20450)]);
                                    // Files with an empty list are left untouched and are not
                                    // recorded in itemIds.
                                    if (pl.Count > 0)
                                    {
                                        // Contains and Remove compare elements by Equals against
                                        // the boxed long itemId, so only a long element with the
                                        // same value matches.
                                        if (itemId == 0)
                                        {
                                            pl.Clear();
                                        }
                                        else if (pl.Contains(itemId))
                                        {
                                            // ArrayList.Remove drops only the first match, so if
                                            // the id occurs twice one copy stays in the list.
                                            pl.Remove(itemId);
                                        }
                                        // The plist as XML text (FRX.I() of the files gave it as an XmlDocument).
                                        byte[] bytes = new CRX(itemoper).ToBytes(DMX.Xml);

                                        // The file is written whenever its list was non-empty,
                                        // even when itemId was not in it and nothing changed. The
                                        // using block disposes the stream after the single Write.
                                        using (Stream stream = device.DL(file.FullName))
                                        {
                                            stream.Write(bytes, 0, bytes.Length);
                                        }

                                        // The Contains check keeps itemIds free of duplicates when
                                        // several files hold the same playlist id.
                                        long playlistId = Convert.ToInt64(itemoper[UBO.I(20388)]);
                                        if (!itemIds.Contains(playlistId))
                                        {
                                            itemIds.Add(playlistId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            private void BL(DeviceTrack track)
            {
                ILO state = new ILO();
                if (!string.IsNullOrEmpty(track.VirtualAlbumArtist))
                {
                    // A found artist is reused without inserting a row. Its order is copied to the
                    // track, and only a missing per-kind flag is set before the method returns.
                    LongIdRecord existing = xn(track.VirtualAlbumArtist);
                    if (existing != null)
                    {
                        track.AlbumArtistId = existing.Id;
                        track.RealAlbumArtistId = existing.Id;
                        track.AlbumArtistOrder = (int)existing.LongValue;

                        string condition = string.Format(UBO.I(20979), existing.Id);
                        // Only the LDO.DL and LDO.VL kinds update a flag. Any other kind leaves
                        // the found row unchanged.
                        if (track.DI == LDO.DL)
                        {
                            if (!existing.Flag2)
                            {
                                string sql = LVO.I(ZLO.GW, condition);
                                QueryHelper.Execute(libraryDb, sql, false);
                            }
                        }
                        else if (track.DI == LDO.VL)
                        {
                            if (!existing.Flag3)
                            {
                                string sql = LVO.I(ZLO.YW, condition);
                                QueryHelper.Execute(libraryDb, sql, false);
                            }
                        }
                        return;
                    }
                }
                // The lookup for AVO.I runs when the virtual name is empty or was not found. If
                // that row exists, ZLO.IW is run before any new artist is built.
                LongIdRecord defaultArtist = xn(AVO.I);
                if (defaultArtist != null)
                {
                    QueryHelper.Execute(libraryDb, ZLO.IW, false);
                }
                state.vf = null;
                if (string.IsNullOrEmpty(track.VirtualAlbumArtist))
                {
                    // A track without a virtual album artist goes 100 past the value xg returns.
                    // For example, 1200 from xg gives order 1300.
                    int order = xg() + 100;
                    if (defaultArtist != null)
                    {
                        if (!string.IsNullOrEmpty(track.WI))
                        {
                            // I(parent, artist, order) ignores the passed vf and returns a new
                            // record whose id comes from Z(false, defaultArtist.Id).
                            state.vf = this.I(defaultArtist, state.vf, order);
                            track.RealAlbumArtistId = state.vf.Id;
                        }
                        else
                        {
                            AlbumRecord album = this.I(track.DI, (string)null, order, ((BDO)track).AU);
                            if (album == null)
                            {
                                state.vf = this.I(defaultArtist, state.vf, order);
                                track.RealAlbumArtistId = state.vf.Id;
                            }
                            else
                            {
                                // When an album is found, no artist record is built. vf stays
                                // null, and only the default artist row is written further down.
                                track.RealAlbumArtistId = album.LongValue2;
                            }
                        }
                    }
                    else
                    {
                        // With no default artist, two rows are built. The new artist takes the id
                        // from Z(true, 0), and the default artist takes that id plus one. Example:
                        // 6000 gives 6000 and 6001.
                        state.vf = new LongIdRecord();
                        state.vf.Id = Z(true, 0);
                        state.vf.Name = AVO.I;
                        state.vf.Flag2 = false;
                        state.vf.Flag3 = false;
                        state.vf.Flag1 = false;
                        state.vf.SortName = AVO.I;
                        state.vf.LongValue = (uint)order;

                        defaultArtist = new LongIdRecord();

                        defaultArtist.Name = UBO.I(21012);
                        defaultArtist.SortName = UBO.I(21012);
                        // uint.MaxValue as the order, with Flag1 true, marks the default artist
                        // the same way xl does.
                        defaultArtist.LongValue = uint.MaxValue;
                        defaultArtist.Flag1 = true;
                        defaultArtist.Id = state.vf.Id + 1;

                        track.RealAlbumArtistId = state.vf.Id;
                    }

                    // In this branch the track's album artist is the default artist, while
                    // RealAlbumArtistId points to the artist record built or found above.
                    track.AlbumArtistId = defaultArtist.Id;
                    track.AlbumArtistOrder = order;
                }
                else
                {
                    state.vf = new LongIdRecord();
                    state.vf.Name = track.VirtualAlbumArtist;
                    state.vf.SortName = track.VirtualSortAlbumArtist;
                    // The new id is derived from the default artist's id, or from 0 if there is
                    // none. Z(false, ...) takes its value from a query and does not use this
                    // argument.
                    state.vf.Id = Z(false, defaultArtist == null ? 0 : defaultArtist.Id);
                    state.vf.Flag1 = false;
                    state.vf.Flag2 = track.DI == LDO.DL;
                    state.vf.Flag3 = track.DI == LDO.VL;

                    // xf returns an empty list rather than null when no row comes back, so the Add
                    // below works on an empty table too.
                    List<LongIdRecord> ts = xf();
                    ts.Add(state.vf);

                    List<UDO> sorted = ts.ConvertAll(xv);
                    sorted.Sort(new DLO());
                    // The position in the sorted list sets the order in steps of 100. Example:
                    // index 2 gives AlbumArtistOrder, LongValue and NewNameOrder all 300. If the
                    // new record is not found, ArgumentException is thrown.
                    int index = sorted.FindIndex(state.I);
                    if (index != -1)
                    {
                        track.AlbumArtistId = state.vf.Id;
                        track.RealAlbumArtistId = state.vf.Id;
                        track.AlbumArtistOrder = (index + 1) * 100;

                        state.vf.LongValue = (uint)((index + 1) * 100);
                        state.vf.NewNameOrder = (index + 1) * 100;
                    }
                    else
                    {
                        throw new ArgumentException(UBO.I(21041));
                    }

                    // This runs before the row is written, so the queries in I(LongIdRecord) make room at
                    // the new order.
                    this.I(state.vf);
                }
                // vf is null only when a matching album supplied RealAlbumArtistId. Every other
                // path writes the new artist row here.
                if (state.vf != null)
                {
                    Z(state.vf);
                }
                if (defaultArtist != null)
                {
                    // The kind flags on the default artist are only ORed in, so a flag set by an
                    // earlier track stays set.
                    defaultArtist.Flag2 |= track.DI == LDO.DL;
                    defaultArtist.Flag3 |= track.DI == LDO.VL;
                    Z(defaultArtist);
                }
            }

            /// <summary>
            /// The artist argument is overwritten at once, so its incoming value has no effect. The
            /// result has name and sort name AVO.I, and the given order in both LongValue and
            /// NewNameOrder.
            /// </summary>
            private LongIdRecord I(LongIdRecord parent, LongIdRecord artist, int order)
            {
                artist = new LongIdRecord();
                artist.Id = this.Z(false, parent.Id);
                artist.Name = AVO.I;
                artist.Flag2 = false;
                artist.Flag3 = false;
                artist.LongValue = (uint)order;
                artist.NewNameOrder = order;
                artist.Flag1 = false;
                artist.SortName = AVO.I;
                return artist;
            }

            /// <summary>
            /// Runs the three statements for the artist's LongValue in order, each with true as the
            /// last argument. An artist with an empty name skips all three.
            /// </summary>
            private void I(LongIdRecord artist)
            {
                if (!string.IsNullOrEmpty(artist.Name))
                {
                    long order = artist.LongValue;
                    string first = string.Format(ZLO.MW, order);
                    string second = string.Format(ZLO.JW, order);
                    string third = string.Format(ZLO.AW, order);
                    QueryHelper.Execute(libraryDb, first, true);
                    QueryHelper.Execute(libraryDb, second, true);
                    QueryHelper.Execute(libraryDb, third, true);
                }
            }

            /// <summary>
            /// Writes the artist through ZLO.KW with ten parameters. The second is fixed at 2 and
            /// the next two are empty strings. An empty Name or SortName is replaced by BOO.I, and
            /// each flag is stored as 1 or 0.
            /// </summary>
            private void Z(LongIdRecord artist)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                    new SQLiteParameter(UBO.I(19839), artist.Id),
                    new SQLiteParameter(UBO.I(21074), 2),
                    new SQLiteParameter(UBO.I(21085), string.Empty),
                    new SQLiteParameter(UBO.I(21116), string.Empty),
                    new SQLiteParameter(UBO.I(20539), !string.IsNullOrEmpty(artist.Name)?artist.Name:BOO.I),
                    new SQLiteParameter(UBO.I(21153),artist.LongValue),
                    new SQLiteParameter(UBO.I(21176), !string.IsNullOrEmpty(artist.SortName)?artist.SortName:BOO.I),
                    new SQLiteParameter(UBO.I(21197), artist.Flag1?1:0),
                    new SQLiteParameter(UBO.I(21220), artist.Flag2?1:0),
                    new SQLiteParameter(UBO.I(21241), artist.Flag3?1:0)
                };
                QueryHelper.Execute(libraryDb, ZLO.KW, parameters, false);
            }

            private List<LongIdRecord> xf()
            {
                List<LongIdRecord> artists = new List<LongIdRecord>();
                // Every row of ZLO.SW is mapped through I(row), so the list keeps the order in
                // which the query returned the rows.
                List<Dictionary<string, Object>> ret = QueryHelper.SelectRows(libraryDb, ZLO.SW, movieInfoColumns);
                if (ret != null)
                {
                    foreach (Dictionary<string, Object> pDic in ret)
                    {
                        LongIdRecord p = I(pDic);
                        artists.Add(p);
                    }
                }
                return artists;
            }

            /// <summary>
            /// Derives an id from the value the query returns. For top, 0 gives a fixed start
            /// value, values below 9223372036854774807 get 1000 added (5000 becomes 6000), larger
            /// values get 1 added, and long.MaxValue is returned unchanged. Adding 1000 cannot
            /// overflow: the largest input, 9223372036854774806, gives 9223372036854775806.
            /// </summary>
            private long Z(bool top, long reference)
            {
                long id = 0;
                if (top)
                {
                    id = QueryHelper.ExecuteInt64(libraryDb, ZLO.PW, UBO.I(21276), true);
                    if (id == 0)
                    {
                        id = 8788888888888888889;
                    }
                    else if (id < 9223372036854774807)
                    {
                        id += 1000;
                    }
                    else if (id < long.MaxValue)
                    {
                        id++;
                    }
                }
                else
                {
                    // Without top, a nonzero value steps down by 2 (-10 becomes -12) as long as it
                    // is above -9223372036854775806. The smallest result is therefore
                    // long.MinValue + 1, and values at or below that bound are returned unchanged.
                    id = QueryHelper.ExecuteInt64(libraryDb, ZLO.OW, UBO.I(21289), true);
                    // Zero means the query returned no id, so the start value is the absolute
                    // value of MediaFileHelper.NewRandomId().
                    if (id == 0)
                    {
                        // Math.Abs throws OverflowException for long.MinValue, so the random value
                        // must not be that number.
                        id = Math.Abs(MediaFileHelper.NewRandomId());
                    }
                    else if (id > -9223372036854775806)
                    {
                        id -= 2;
                    }
                }
                return id;
            }

            private LongIdRecord xn(string name)
            {
                List<Dictionary<string, Object>> ret = ZPO.I;
                // An empty name runs ZLO.XW with no parameter. Otherwise the name is bound under
                // the same parameter name that Z(LongIdRecord) uses for the artist name.
                if (string.IsNullOrEmpty(name))
                {
                    string sql = ZLO.XW;
                    ret = QueryHelper.SelectRows(libraryDb, sql, movieInfoColumns);
                }
                else
                {
                    List<SQLiteParameter> px = new List<SQLiteParameter>();
                    px.Add(new SQLiteParameter(UBO.I(20539), name));
                    ret = QueryHelper.SelectRows(libraryDb, ZLO.NW, px.ToArray(), movieInfoColumns);
                }
                // A record is returned only when exactly one row matches. No match and several
                // matches both give null.
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        return I(ret[0]);
                    }
                }
                return null;
            }

            private LongIdRecord I(Dictionary<string, Object> row)
            {
                LongIdRecord artist = new LongIdRecord();
                artist.Id = Convert.ToInt64(row[UBO.I(14496)]);                              //id
                // The column text is used only when JPO.I returns null for the value; any other
                // result leaves the name empty. The sort name follows the same rule.
                artist.Name = JPO.I(row[UBO.I(20379)]) == null ? row[UBO.I(20379)].ToString() : string.Empty; //name
                artist.LongValue = Convert.ToInt64(row[UBO.I(21302)]);                              //order
                artist.SortName = JPO.I(row[UBO.I(21323)]) == null ? row[UBO.I(21323)].ToString() : string.Empty;   //sortname
                // A flag is true only when its column converts to exactly 1. For example, 2 or 0
                // gives false.
                artist.Flag1 = (Convert.ToInt32(row[UBO.I(21342)]) == 1 ? 1 : 0) == 1;       //vc
                artist.Flag2 = (Convert.ToInt32(row[UBO.I(21363)]) == 1 ? 1 : 0) == 1;       //ac
                artist.Flag3 = (Convert.ToInt32(row[UBO.I(21382)]) == 1 ? 1 : 0) == 1;       //ec
                return artist;
            }

            private int xg()
            {
                // This result plus 100 is the order that BL and xl give to a newly created artist.
                int order = QueryHelper.ExecuteInt32(libraryDb, ZLO.RW, UBO.I(20550), true);
                return order;
            }

            private void VL(DeviceTrack track)
            {
                // When the lookup finds a row, its SortName is set to its Name and ZLO.SQ is run
                // before the album lookup.
                AlbumRecord defaultAlbum = xs(0);
                if (defaultAlbum != null)
                {
                    defaultAlbum.SortName = defaultAlbum.Name;
                    QueryHelper.Execute(libraryDb, ZLO.SQ, false);
                }

                AlbumRecord album = this.I(track.DI, track.WI, track.AlbumArtistOrder, ((BDO)track).AU);
                // A found album is reused only when track.HU is 0. A nonzero HU builds a new
                // record even when an album exists.
                if (album != null && track.HU == 0)
                {
                    if (string.IsNullOrEmpty(track.WI))
                    {
                        // This branch reads defaultAlbum without a null check, so a default album
                        // row must exist for a found album and an empty album name.
                        track.AlbumId = defaultAlbum.Id;
                        track.AlbumOrder = defaultAlbum.IntValue3;
                        defaultAlbum.IntValue5 += 1;
                        // IntValue5 grows on every added track. IntValue4 grows only when the
                        // album/artist count query returns 0. Example: counters 4 and 2 become 5
                        // and 3 on a zero count, and 5 and 2 otherwise.
                        if (Z(defaultAlbum.Id, track.AlbumArtistId) == 0) { defaultAlbum.IntValue4 += 1; }
                        defaultAlbum.Flag4 |= track.DI == LDO.LL; defaultAlbum.Flag2 |= track.DI == LDO.DL; defaultAlbum.Flag3 |= track.DI == LDO.VL;

                        Z(defaultAlbum);
                    }
                    else
                    {
                        track.AlbumId = album.Id;
                        track.AlbumOrder = (int)album.LongValue3;
                        album.IntValue5 += 1;
                        if (Z(album.Id, track.AlbumArtistId) == 0) { album.IntValue4 += 1; }
                        album.Flag4 |= track.DI == LDO.LL; album.Flag2 |= track.DI == LDO.DL; album.Flag3 |= track.DI == LDO.VL;

                        if (defaultAlbum != null)
                        {
                            Z(defaultAlbum);
                        }

                        string sql = string.Empty;
                        // There are two schema variants, selected by deviceIndex. Only the deviceIndex != 1 variant
                        // stores the extra flag and the track count.
                        if (deviceIndex != 1)
                        {
                            // The ZLO.TQ form formats six values, including Flag4 and IntValue5.
                            // The ZLO.BB form below formats four and leaves those two out.
                            sql = string.Format(ZLO.TQ, album.Flag2 ? 1 : 0, album.Flag3 ? 1 : 0, album.Flag4 ? 1 : 0, album.IntValue5, album.IntValue4, album.Id);
                        }
                        else
                        {
                            sql = string.Format(ZLO.BB, album.Flag2 ? 1 : 0, album.Flag3 ? 1 : 0, album.IntValue4, album.Id);
                        }
                        QueryHelper.Execute(libraryDb, sql, false);
                    }
                }
                else
                {
                    RLO state = new RLO();
                    state.vg = new AlbumRecord();
                    // An empty album name or sort name falls back to AVO.I. The counters and kind
                    // flags stay 0 or false when the track has no album name.
                    state.vg.Name = !string.IsNullOrEmpty(track.WI) ? track.WI : AVO.I;
                    state.vg.SortName = !string.IsNullOrEmpty(track.TU) ? track.TU : AVO.I;
                    state.vg.IntValue1 = wu(track.DI);
                    state.vg.IntValue4 = string.IsNullOrEmpty(track.WI) ? 0 : 1;
                    state.vg.LongValue2 = track.RealAlbumArtistId;
                    state.vg.ArtistOrder = track.AlbumArtistOrder;
                    // The track's NL is stored only when HU is nonzero; otherwise LongValue1 is 0,
                    // which Z(AlbumRecord) writes as an empty string.
                    state.vg.LongValue1 = track.HU != 0 ? track.NL : 0;
                    state.vg.Text = ((BDO)track).AU;
                    state.vg.Flag1 = false;
                    state.vg.IntValue2 = state.vg.IntValue6 = 0;
                    state.vg.IntValue5 = string.IsNullOrEmpty(track.WI) ? 0 : 1;
                    state.vg.Flag4 |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.LL;
                    state.vg.Flag3 |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.VL;
                    state.vg.Flag2 |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.DL;
                    if (string.IsNullOrEmpty(track.WI))
                    {
                        if (defaultAlbum == null)
                        {
                            defaultAlbum = new AlbumRecord();
                            defaultAlbum.IntValue1 = 2;
                            // When the default album is created, its artist id comes from ZLO.MQ
                            // if an AVO.I artist exists. Otherwise xl writes two new artist rows
                            // and returns the id of the default one.
                            if (xn(AVO.I) != null)
                            {
                                defaultAlbum.LongValue2 = QueryHelper.ExecuteInt64(libraryDb, ZLO.MQ, UBO.I(21276), false);
                            }
                            else
                            {
                                defaultAlbum.LongValue2 = xl();
                            }
                            // The new default album starts with both counters at 1 for this track
                            // and uint.MaxValue as its order values.
                            defaultAlbum.ArtistOrder = uint.MaxValue;
                            defaultAlbum.LongValue1 = 0;
                            defaultAlbum.Text = AVO.I;
                            defaultAlbum.Id = DL(true, 0);
                            defaultAlbum.Flag1 = true;
                            defaultAlbum.Name = UBO.I(21415);
                            defaultAlbum.SortName = UBO.I(21415);
                            defaultAlbum.LongValue3 = uint.MaxValue;
                            defaultAlbum.IntValue2 = defaultAlbum.IntValue6 = 0;
                            defaultAlbum.IntValue5 = 1;
                            defaultAlbum.IntValue4 = 1;
                        }
                        else
                        {
                            defaultAlbum.IntValue5 += 1;
                            // For an existing default album, IntValue5 always grows, but IntValue4
                            // grows only when the track has a virtual album artist.
                            if (!string.IsNullOrEmpty(track.VirtualAlbumArtist))
                            {
                                defaultAlbum.IntValue4 += 1;
                            }
                        }

                        state.vg.Id = DL(false, defaultAlbum.Id);
                        state.vg.LongValue3 = DL();
                        state.vg.NewNameOrder = state.vg.LongValue3;
                        state.vg.IntValue3 = 0;
                        // The default album records the new record's order in IntValue3. The track
                        // then points to the default album's id and that order, not to the new
                        // record.
                        defaultAlbum.IntValue3 = (int)state.vg.LongValue3;
                        defaultAlbum.Flag4 |= track.DI == LDO.LL; defaultAlbum.Flag2 |= track.DI == LDO.DL; defaultAlbum.Flag3 |= track.DI == LDO.VL;

                        track.AlbumId = defaultAlbum.Id;
                        track.AlbumOrder = defaultAlbum.IntValue3;

                        // The new record is written before the default album, and both are written
                        // on every path through this branch.
                        Z(state.vg);
                        Z(defaultAlbum);
                    }
                    else
                    {
                        // The id is derived from the default album's id when it exists, or from 0
                        // otherwise.
                        state.vg.Id = DL(false, defaultAlbum != null ? defaultAlbum.Id : 0);
                        List<AlbumRecord> albums = xh();
                        albums.Add(state.vg);
                        List<UDO> sorted = albums.ConvertAll(yc);
                        sorted.Sort(new DLO());
                        int index = sorted.FindIndex(state.I);
                        if (index != -1)
                        {
                            // The sorted position gives the order in steps of 100 in three fields.
                            // Example: index 0 sets LongValue3, NewNameOrder and IntValue3 to 100.
                            state.vg.LongValue3 = (uint)((index + 1) * 100);
                            state.vg.NewNameOrder = (index + 1) * 100;
                            state.vg.IntValue3 = (index + 1) * 100;
                        }
                        else
                        {
                            throw new ArgumentException(UBO.I(21442));
                        }
                        track.AlbumId = state.vg.Id;
                        track.AlbumOrder = state.vg.IntValue3;

                        if (defaultAlbum != null)
                        {
                            Z(defaultAlbum);
                        }

                        // The shifting statements run before the new album is written. Here
                        // IntValue5 is 1 because the album name is not empty, so the first
                        // statement runs with true.
                        this.I(state.vg);
                        Z(state.vg);
                    }
                }
            }

            private int Z(long albumId, long artistId)
            {
                // Formats both ids into ZLO.AQ and reads one Int32 column. VL treats 0 as the case
                // in which IntValue4 grows.
                string sql = string.Format(ZLO.AQ, albumId, artistId);
                int count = QueryHelper.ExecuteInt32(libraryDb, sql, UBO.I(19635), true);
                return count;
            }

            /// <summary>
            /// Creates two artist rows. The default row gets the id from Z(true, 0) and order
            /// uint.MaxValue, and the second row gets that id minus one with order xg() + 100.
            /// Example: 6000 gives rows 6000 and 5999. The second row is written first, and the
            /// default id is returned.
            /// </summary>
            private long xl()
            {
                LongIdRecord p = new LongIdRecord();
                p.Name = UBO.I(21012);
                p.SortName = UBO.I(21012);

                p.LongValue = uint.MaxValue;
                p.Flag1 = true;
                p.Flag1 = true;
                p.Flag3 = false;
                p.Flag2 = false;
                p.Id = Z(true, 0);

                LongIdRecord p1 = new LongIdRecord();
                p1.Flag3 = false;
                p1.Flag2 = false;
                p1.Id = p.Id - 1;
                p1.Flag1 = false;
                p1.Name = AVO.I;
                p1.LongValue = (uint)(xg() + 100);
                p1.NewNameOrder = p1.LongValue;
                p1.SortName = AVO.I;

                Z(p1);
                Z(p);
                return p.Id;
            }
            
            /// <summary>
            /// Runs the three statements for the album's NewNameOrder. The first gets true only
            /// when IntValue5 is above 0, and an album with an empty name skips all three.
            /// </summary>
            private void I(AlbumRecord album)
            {
                if (!string.IsNullOrEmpty(album.Name))
                {
                    string first = string.Format(ZLO.ZQ, album.NewNameOrder);
                    string second = string.Format(ZLO.YQ, album.NewNameOrder);
                    string third = string.Format(ZLO.GQ, album.NewNameOrder);
                    QueryHelper.Execute(libraryDb, first, album.IntValue5 > 0);
                    QueryHelper.Execute(libraryDb, second, true);
                    QueryHelper.Execute(libraryDb, third, true);
                }
            }

            /// <summary>
            /// The array length must match the statement for the schema variant: 18 parameters for
            /// deviceIndex != 1, and 16 otherwise.
            /// </summary>
            private void Z(AlbumRecord album)
            {
                SQLiteParameter[] parameters;
                if (deviceIndex != 1)
                {
                    parameters = new SQLiteParameter[18];
                }
                else
                {
                    parameters = new SQLiteParameter[16];
                }
                // Slots of the album record where the type does not show (guess): the item id under 21455
                // is LongValue1 (the album's representative track, JU as a long), 21490 the artist id
                // LongValue2, 21153 the order LongValue3 (the order key the artist rows use), 21557 and 21607
                // the ints IntValue3 and IntValue4.
                parameters[0] = new SQLiteParameter(UBO.I(19839), album.Id);
                parameters[1] = new SQLiteParameter(UBO.I(21074), album.IntValue1);
                parameters[2] = new SQLiteParameter(UBO.I(21085), string.Empty);
                // A LongValue1 of 0 is bound as an empty string rather than the number 0.
                if (album.LongValue1 == 0)
                {
                    parameters[3] = new SQLiteParameter(UBO.I(21455), string.Empty);
                }
                else
                {
                    parameters[3] = new SQLiteParameter(UBO.I(21455), album.LongValue1);
                }
                parameters[4] = new SQLiteParameter(UBO.I(21490), album.LongValue2);
                parameters[5] = new SQLiteParameter(UBO.I(21513), album.IntValue6);
                // An empty Name, Text or SortName is replaced by BOO.I, and each flag is bound as
                // 1 or 0.
                parameters[6] = new SQLiteParameter(UBO.I(20539), !string.IsNullOrEmpty(album.Name)?album.Name:BOO.I);
                parameters[7] = new SQLiteParameter(UBO.I(21153), album.LongValue3);
                parameters[8] = new SQLiteParameter(UBO.I(21538), !string.IsNullOrEmpty(album.Text)?album.Text:BOO.I);
                parameters[9] = new SQLiteParameter(UBO.I(21197), album.Flag1 ? 1 : 0);
                parameters[10] = new SQLiteParameter(UBO.I(21220), album.Flag2 ? 1 : 0);
                parameters[11] = new SQLiteParameter(UBO.I(21241), album.Flag3 ? 1 : 0);
                parameters[12] = new SQLiteParameter(UBO.I(21557), album.IntValue3);
                parameters[13] = new SQLiteParameter(UBO.I(21580), album.ArtistOrder);
                parameters[14] = new SQLiteParameter(UBO.I(21176), !string.IsNullOrEmpty(album.SortName)?album.SortName:BOO.I);
                parameters[15] = new SQLiteParameter(UBO.I(21607), album.IntValue4);

                // Slots 16 and 17 exist only in the 18-entry array. Filling them for deviceIndex 1
                // would throw IndexOutOfRangeException.
                if (deviceIndex != 1)
                {
                    parameters[16] = new SQLiteParameter(UBO.I(21644), album.Flag4 ? 1 : 0);
                    parameters[17] = new SQLiteParameter(UBO.I(21667), album.IntValue5);
                }
                // The statement is chosen by the same deviceIndex test as the array size, so
                // ZLO.QB gets 16 parameters and ZLO.JQ gets 18.
                QueryHelper.Execute(libraryDb, deviceIndex == 1 ? ZLO.QB : ZLO.JQ, parameters, false);
            }
        }
    }
}
