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
            /// With mc == 1 the list is built by I(0, 0). Otherwise it is built by Z using the
            /// ePYQPersonalInfo kind.
            /// </summary>
            public List<ULO> I
            {
                get
                {
                    ILO result = new ILO();
                    if (mc == 1)
                    {
                        result = I(0L, 0L);
                    }
                    else
                    {
                        result = Z((int)ePYQ.ePYQPersonalInfo, 0L);
                    }
                    return result.L;
                }
            }

            public List<long> DL
            {
                get { return mq; }
            }

            public bool WL { get; private set; }

            /// <summary>
            /// Requires exactly one row. Zero rows or several rows throw ArgumentException.
            /// </summary>
            private void I(ref int hCount, ref int aCount, ref int dCount, ref int sCount, int id)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] order = new string[] { UBO.I(20705), UBO.I(20724), UBO.I(20739), UBO.I(20804) };

                List<Dictionary<string, Object>> ret = QWO.I(ly, ZLO.CS, parameters, order);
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

            private FLO I(int id)
            {
                string sql = string.Format(ZLO.KS, id);
                List<Dictionary<string, Object>> ret = QWO.I(ly, sql, ml);

                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        FLO pa = xx(ret[0]);
                        return pa;
                    }
                }
                return null;
            }

            /// <summary>
            /// Ids below 100 never match, so no query is run for them.
            /// </summary>
            private FLO xa(long id)
            {
                if (id < 100)
                {
                    return null;
                }
                string sql = string.Format(ZLO.FS, id);
                List<Dictionary<string, Object>> ret = QWO.I(ly, sql, ml);
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        FLO pa = xx(ret[0]);
                        return pa;
                    }
                }
                return null;
            }

            /// <summary>
            /// The first two values are stored as 0 or 1 flags. The third value is stored as given.
            /// </summary>
            private void DL(int first, int second, int third, int id)
            {
                string sql = string.Format(ZLO.DX, first > 0 ? 1 : 0, second > 0 ? 1 : 0, third, id);
                QWO.I(ly, sql, false);
            }

            /// <summary>
            /// With reorder set, the orders are renumbered after the delete.
            /// </summary>
            private void I(int id, bool reorder)
            {
                string sql = string.Format(ZLO.LX, id);
                QWO.I(ly, sql, false);
                if (reorder)
                {
                    QWO.I(ly, ZLO.WX, true);
                }
            }

            /// <summary>
            /// Called for a track's composer. When no rows remain the composer is deleted. If it
            /// had a real order, every composer with a higher id moves down by one id and 100
            /// order. Otherwise only its flag is refreshed from hCount.
            /// </summary>
            private void WL(DeviceTrack track)
            {
                // This code assumes the composer exists. If xt returns null, the next line throws
                // NullReferenceException.
                ELO composer = xt(track.ComposerId);

                int hCount = 0;
                int sCount = 0;
                Z(ref hCount, ref sCount, composer.NL);

                if (sCount == 0)
                {
                    string sql = string.Format(ZLO.VX, composer.NL);
                    QWO.I(ly, sql, false);
                    if (composer.NameOrder != uint.MaxValue)
                    {
                        List<ELO> ps = xj();

                        QWO.I(ly, string.Format(ZLO.UV, composer.NL), true);
                        for (int i = 0; i < ps.Count; i++)
                        {
                            ELO p = ps[i];
                            // Only composers above the removed id are shifted. This closes the gap
                            // so that ids stay contiguous.
                            if (p.NL > composer.NL)
                            {
                                p.NL -= 1;
                                // uint.MaxValue marks an entry with no real order, so it is never
                                // shifted.
                                if (p.NameOrder != uint.MaxValue)
                                {
                                    p.NameOrder -= 100;
                                }
                                p.NewId = p.NL;
                                p.NewNameOrder = p.NameOrder;
                                this.I(p);
                            }
                        }

                        string reorderSql = string.Format(ZLO.WO, composer.NL);
                        QWO.I(ly, reorderSql, true);
                    }
                }
                else
                {
                    if (composer.AU && hCount == 0)
                    {
                        LL(hCount, track.ComposerId);
                    }
                }
            }

            private ELO xt(int id)
            {
                string sql = string.Format(ZLO.OX, id);
                List<Dictionary<string, Object>> ret = QWO.I(ly, sql, mn);
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        ELO t = xz(ret[0]);
                        return t;
                    }
                }
                return null;
            }

            /// <summary>
            /// Requires exactly one result row, or it throws ArgumentException.
            /// </summary>
            private void Z(ref int hCount, ref int sCount, int id)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] columns = new string[] { UBO.I(20705), UBO.I(20739) };

                List<Dictionary<string, Object>> ret = QWO.I(ly, ZLO.QX, parameters, columns);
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

            private void LL(int count, int id)
            {
                string sql = string.Format(ZLO.BX, count > 0 ? 1 : 0, id);
                QWO.I(ly, sql, false);
            }

            /// <summary>
            /// Called for a track's genre. An empty genre is deleted and its order slot is
            /// released. Otherwise its counts are recomputed with the second query and stored.
            /// </summary>
            private void QL(DeviceTrack track)
            {
                KLO genre = xu(track.GenreId);

                int hCount = 0;
                int wCount = 0;
                int dCount = 0;
                int sCount = 0;

                Z(ref hCount, ref wCount, ref dCount, ref sCount, track.GenreId, true);

                if (sCount == 0)
                {
                    string sql = string.Format(ZLO.IX, track.GenreId);
                    QWO.I(ly, sql, false);
                    // A genre whose order is uint.MaxValue has no slot to release.
                    if (genre.JU != uint.MaxValue)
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
                    Z(ref otherHCount, ref otherWCount, ref otherDCount, ref otherSCount, track.GenreId, false);
                    WL(otherHCount, otherWCount, otherDCount, track.GenreId);
                }
            }

            /// <summary>
            /// With first set, the first query is used. Otherwise a second query gives the counts
            /// stored after a removal. Either one must return exactly one row.
            /// </summary>
            private void Z(ref int hCount, ref int wCount, ref int dCount, ref int sCount, int id, bool first)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UBO.I(19809), id) };
                string[] order = new string[] { UBO.I(20705), UBO.I(20781), UBO.I(20739), UBO.I(20804) };
                
                List<Dictionary<string, Object>> ret = null;
                if (first)
                {
                    ret = QWO.I(ly, ZLO.SX, parameters, order);
                }
                else
                {
                    ret = QWO.I(ly, ZLO.XX, parameters, order);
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

            private KLO xu(int id)
            {
                string sql = string.Format(ZLO.PX, id);
                List<Dictionary<string, Object>> ret = QWO.I(ly, sql, mm);

                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        KLO l = xy(ret[0]);
                        return l;
                    }
                }
                return null;
            }
            private void WL(int hCount, int wCount, int dCount, int id)
            {
                string sql = string.Format(ZLO.NX, hCount > 0 ? 1 : 0, wCount, dCount, id);
                QWO.I(ly, sql, false);
            }

            /// <summary>
            /// Removes itemId from the item lists in every matching playlist file in lv. An itemId
            /// of 0 empties every list instead. Each playlist whose file is rewritten has its id
            /// recorded once in mq.
            /// </summary>
            private void LL(long itemId)
            {
                DirectoryInfo dirinfo = new DirectoryInfo(lv);
                FileInfo[] files = dirinfo.GetFiles(UBO.I(17322), SearchOption.TopDirectoryOnly);
                foreach (FileInfo file in files)
                {
                    if (file.Extension.ToLower().Contains(UBO.I(20968)))
                    {
                        if (file.Name.StartsWith(UBO.I(17337)))
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = MPO.I;
                            doc.Load(file.FullName);

                            FRX itemoper = new FRX(doc);

                            if (itemoper.ContainsKey(UBO.I(20388)))
                            {
                                if (itemoper.ContainsKey(UBO.I(20450)))
                                {
                                    ArrayList pl = GPO.I(itemoper[UBO.I(20450)]);
                                    // Files with an empty list are left untouched and are not
                                    // recorded in mq.
                                    if (pl.Count > 0)
                                    {
                                        if (itemId == 0)
                                        {
                                            pl.Clear();
                                        }
                                        else if (pl.Contains(itemId))
                                        {
                                            // If the id is not in the list, the file is still
                                            // rewritten and its playlist id is still recorded.
                                            pl.Remove(itemId);
                                        }
                                        XmlDocument newDoc = itemoper.I();
                                        byte[] bytes = Encoding.UTF8.GetBytes(newDoc.InnerXml);

                                        using (Stream stream = mb.DL(file.FullName))
                                        {
                                            stream.Write(bytes, 0, bytes.Length);
                                        }

                                        long playlistId = Convert.ToInt64(itemoper[UBO.I(20388)]);
                                        if (!mq.Contains(playlistId))
                                        {
                                            mq.Add(playlistId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sets the track's album artist ids and order. A named virtual album artist that
            /// already exists is reused and returns early, after setting at most one media-type
            /// flag. Otherwise it creates the default-name artist and the extra entry, or inserts a
            /// named artist at its sorted position.
            /// </summary>
            private void BL(DeviceTrack track)
            {
                ILO state = new ILO();
                if (!string.IsNullOrEmpty(track.VirtualAlbumArtist))
                {
                    YLO existing = xn(track.VirtualAlbumArtist);
                    if (existing != null)
                    {
                        track.AlbumArtistId = existing.NL;
                        track.RealAlbumArtistId = existing.NL;
                        track.AlbumArtistOrder = (int)existing.JU;

                        // Each media-type flag is set at most once. The update is skipped if the
                        // flag is already set on the existing artist.
                        string condition = string.Format(UBO.I(20979), existing.NL);
                        if (track.DI == LDO.DL)
                        {
                            if (!existing.AU)
                            {
                                string sql = LVO.I(ZLO.GW, condition);
                                QWO.I(ly, sql, false);
                            }
                        }
                        else if (track.DI == LDO.VL)
                        {
                            if (!existing.TU)
                            {
                                string sql = LVO.I(ZLO.YW, condition);
                                QWO.I(ly, sql, false);
                            }
                        }
                        return;
                    }
                }
                YLO defaultArtist = xn(AVO.I);
                if (defaultArtist != null)
                {
                    QWO.I(ly, ZLO.IW, false);
                }
                state.vf = null;
                if (string.IsNullOrEmpty(track.VirtualAlbumArtist))
                {
                    // A new default-name artist goes after the current order from xg(). For
                    // example, a current order of 700 gives 800.
                    int order = xg() + 100;
                    if (defaultArtist != null)
                    {
                        if (!string.IsNullOrEmpty(track.WI))
                        {
                            state.vf = this.I(defaultArtist, state.vf, order);
                            track.RealAlbumArtistId = state.vf.NL;
                        }
                        else
                        {
                            GLO album = this.I(track.DI, (string)null, order, ((BDO)track).AU);
                            if (album == null)
                            {
                                state.vf = this.I(defaultArtist, state.vf, order);
                                track.RealAlbumArtistId = state.vf.NL;
                            }
                            else
                            {
                                track.RealAlbumArtistId = album.AU;
                            }
                        }
                    }
                    else
                    {
                        state.vf = new YLO();
                        state.vf.NL = Z(true, 0);
                        state.vf.IB = AVO.I;
                        state.vf.AU = false;
                        state.vf.TU = false;
                        state.vf.JU = false;
                        state.vf.SortName = AVO.I;
                        state.vf.JU = (uint)order;

                        defaultArtist = new YLO();

                        defaultArtist.IB = UBO.I(21012);
                        defaultArtist.SortName = UBO.I(21012);
                        defaultArtist.JU = uint.MaxValue;
                        defaultArtist.JU = true;
                        // This entry's id sits directly above the new default-name artist id. xl()
                        // builds the same pair, with the default-name id one below.
                        defaultArtist.NL = state.vf.NL + 1;

                        track.RealAlbumArtistId = state.vf.NL;
                    }

                    track.AlbumArtistId = defaultArtist.NL;
                    track.AlbumArtistOrder = order;
                }
                else
                {
                    state.vf = new YLO();
                    state.vf.IB = track.VirtualAlbumArtist;
                    state.vf.SortName = track.VirtualSortAlbumArtist;
                    state.vf.NL = Z(false, defaultArtist == null ? 0 : defaultArtist.NL);
                    state.vf.JU = false;
                    state.vf.AU = track.DI == LDO.DL;
                    state.vf.TU = track.DI == LDO.VL;

                    List<YLO> ts = xf();
                    ts.Add(state.vf);

                    List<UDO> sorted = ts.ConvertAll(xv);
                    sorted.Sort(new DLO());
                    // The new artist's position in the sorted list gives its order in steps of
                    // 100. For example, index 2 gives order 300.
                    int index = sorted.FindIndex(state.I);
                    if (index != -1)
                    {
                        track.AlbumArtistId = state.vf.NL;
                        track.RealAlbumArtistId = state.vf.NL;
                        track.AlbumArtistOrder = (index + 1) * 100;

                        state.vf.JU = (uint)((index + 1) * 100);
                        state.vf.NewNameOrder = (index + 1) * 100;
                    }
                    else
                    {
                        throw new ArgumentException(UBO.I(21041));
                    }

                    // This runs before the row is written, so the queries in I(YLO) make room at
                    // the new order.
                    this.I(state.vf);
                }
                // state.vf stays null only when an existing default-name artist is reused, so in
                // that case only defaultArtist is rewritten.
                if (state.vf != null)
                {
                    Z(state.vf);
                }
                if (defaultArtist != null)
                {
                    // The media-type flags only accumulate here. Adding a track never clears a
                    // flag that was already set.
                    defaultArtist.AU |= track.DI == LDO.DL;
                    defaultArtist.TU |= track.DI == LDO.VL;
                    Z(defaultArtist);
                }
            }

            private YLO I(YLO parent, YLO artist, int order)
            {
                artist = new YLO();
                artist.NL = this.Z(false, parent.NL);
                artist.IB = AVO.I;
                artist.AU = false;
                artist.TU = false;
                artist.JU = (uint)order;
                artist.NewNameOrder = order;
                artist.JU = false;
                artist.SortName = AVO.I;
                return artist;
            }

            /// <summary>
            /// An artist with an empty name never has orders shifted for it. The three statements
            /// run in a fixed order, all formatted with this artist's order.
            /// </summary>
            private void I(YLO artist)
            {
                if (!string.IsNullOrEmpty(artist.IB))
                {
                    long order = artist.JU;
                    string first = string.Format(ZLO.MW, order);
                    string second = string.Format(ZLO.JW, order);
                    string third = string.Format(ZLO.AW, order);
                    QWO.I(ly, first, true);
                    QWO.I(ly, second, true);
                    QWO.I(ly, third, true);
                }
            }

            /// <summary>
            /// The name and sort name fall back to BOO.I when they are empty. Booleans are stored
            /// as 1 or 0. The second parameter is always the constant 2.
            /// </summary>
            private void Z(YLO artist)
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                    new SQLiteParameter(UBO.I(19839), artist.NL),
                    new SQLiteParameter(UBO.I(21074), 2),
                    new SQLiteParameter(UBO.I(21085), string.Empty),
                    new SQLiteParameter(UBO.I(21116), string.Empty),
                    new SQLiteParameter(UBO.I(20539), !string.IsNullOrEmpty(artist.IB)?artist.IB:BOO.I),
                    new SQLiteParameter(UBO.I(21153),artist.JU),
                    new SQLiteParameter(UBO.I(21176), !string.IsNullOrEmpty(artist.SortName)?artist.SortName:BOO.I),
                    new SQLiteParameter(UBO.I(21197), artist.JU?1:0),
                    new SQLiteParameter(UBO.I(21220), artist.AU?1:0),
                    new SQLiteParameter(UBO.I(21241), artist.TU?1:0)
                };
                QWO.I(ly, ZLO.KW, parameters, false);
            }

            private List<YLO> xf()
            {
                List<YLO> artists = new List<YLO>();
                List<Dictionary<string, Object>> ret = QWO.I(ly, ZLO.SW, mi);
                if (ret != null)
                {
                    foreach (Dictionary<string, Object> pDic in ret)
                    {
                        YLO p = I(pDic);
                        artists.Add(p);
                    }
                }
                return artists;
            }

            /// <summary>
            /// Returns a new album-artist id. With top set, ids grow upward from the largest found.
            /// Otherwise they go down by 2 from the value the second query returns. The reference
            /// argument is never read.
            /// </summary>
            private long Z(bool top, long reference)
            {
                long id = 0;
                if (top)
                {
                    id = QWO.yl(ly, ZLO.PW, UBO.I(21276), true);
                    if (id == 0)
                    {
                        // Zero means the query found no top-range id yet, so the first top-range
                        // id is this fixed large constant.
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
                    id = QWO.yl(ly, ZLO.OW, UBO.I(21289), true);
                    // Zero means the query returned no id, so the start value is the absolute
                    // value of LUV.I().
                    if (id == 0)
                    {
                        id = Math.Abs(LUV.I());
                    }
                    else if (id > -9223372036854775806)
                    {
                        id -= 2;
                    }
                }
                return id;
            }

            /// <summary>
            /// A null or empty name looks up the entry selected by ZLO.XW. It returns null unless
            /// exactly one row matches.
            /// </summary>
            private YLO xn(string name)
            {
                List<Dictionary<string, Object>> ret = ZPO.I;
                if (string.IsNullOrEmpty(name))
                {
                    string sql = ZLO.XW;
                    ret = QWO.I(ly, sql, mi);
                }
                else
                {
                    List<SQLiteParameter> px = new List<SQLiteParameter>();
                    px.Add(new SQLiteParameter(UBO.I(20539), name));
                    ret = QWO.I(ly, ZLO.NW, px.ToArray(), mi);
                }
                if (ret != null)
                {
                    if (ret.Count == 1)
                    {
                        return I(ret[0]);
                    }
                }
                return null;
            }

            /// <summary>
            /// A null name or sort name becomes an empty string. The flag columns count as true
            /// only when the value is exactly 1.
            /// </summary>
            private YLO I(Dictionary<string, Object> row)
            {
                YLO artist = new YLO();
                artist.NL = Convert.ToInt64(row[UBO.I(14496)]);                              //id
                artist.IB = JPO.I(row[UBO.I(20379)]) == null ? row[UBO.I(20379)].ToString() : string.Empty; //name
                artist.JU = Convert.ToInt64(row[UBO.I(21302)]);                              //order
                artist.SortName = JPO.I(row[UBO.I(21323)]) == null ? row[UBO.I(21323)].ToString() : string.Empty;   //sortname
                artist.JU = (Convert.ToInt32(row[UBO.I(21342)]) == 1 ? 1 : 0) == 1;       //vc
                artist.AU = (Convert.ToInt32(row[UBO.I(21363)]) == 1 ? 1 : 0) == 1;       //ac
                artist.TU = (Convert.ToInt32(row[UBO.I(21382)]) == 1 ? 1 : 0) == 1;       //ec
                return artist;
            }

            private int xg()
            {
                int order = QWO.I(ly, ZLO.RW, UBO.I(20550), true);
                return order;
            }

            /// <summary>
            /// Assigns the track's album. It reuses the matching album, or the default album when
            /// the track has no album name. Otherwise it creates an album, plus the default album
            /// if that is missing. It also updates counts, media flags and sort order.
            /// </summary>
            private void VL(DeviceTrack track)
            {
                GLO defaultAlbum = xs(0);
                if (defaultAlbum != null)
                {
                    defaultAlbum.SortName = defaultAlbum.IB;
                    QWO.I(ly, ZLO.SQ, false);
                }

                GLO album = this.I(track.DI, track.WI, track.AlbumArtistOrder, ((BDO)track).AU);
                // HU nonzero on the track forces a new album even when a matching one exists.
                if (album != null && track.HU == 0)
                {
                    if (string.IsNullOrEmpty(track.WI))
                    {
                        // This path expects the default album to exist. If it is null, this line
                        // throws.
                        track.AlbumId = defaultAlbum.NL;
                        track.AlbumOrder = defaultAlbum.TU;
                        defaultAlbum.ZU += 1;
                        // The artist count goes up only when this album has no track yet for this
                        // album artist.
                        if (Z(defaultAlbum.NL, track.AlbumArtistId) == 0) { defaultAlbum.HU += 1; }
                        defaultAlbum.HU |= track.DI == LDO.LL; defaultAlbum.AU |= track.DI == LDO.DL; defaultAlbum.TU |= track.DI == LDO.VL;

                        Z(defaultAlbum);
                    }
                    else
                    {
                        track.AlbumId = album.NL;
                        track.AlbumOrder = (int)album.TU;
                        album.ZU += 1;
                        if (Z(album.NL, track.AlbumArtistId) == 0) { album.HU += 1; }
                        album.HU |= track.DI == LDO.LL; album.AU |= track.DI == LDO.DL; album.TU |= track.DI == LDO.VL;

                        if (defaultAlbum != null)
                        {
                            Z(defaultAlbum);
                        }

                        string sql = string.Empty;
                        // There are two schema variants, selected by mc. Only the mc != 1 variant
                        // stores the extra flag and the track count.
                        if (mc != 1)
                        {
                            sql = string.Format(ZLO.TQ, album.AU ? 1 : 0, album.TU ? 1 : 0, album.HU ? 1 : 0, album.ZU, album.HU, album.NL);
                        }
                        else
                        {
                            sql = string.Format(ZLO.BB, album.AU ? 1 : 0, album.TU ? 1 : 0, album.HU, album.NL);
                        }
                        QWO.I(ly, sql, false);
                    }
                }
                else
                {
                    RLO state = new RLO();
                    state.vg = new GLO();
                    state.vg.IB = !string.IsNullOrEmpty(track.WI) ? track.WI : AVO.I;
                    state.vg.SortName = !string.IsNullOrEmpty(track.TU) ? track.TU : AVO.I;
                    state.vg.JU = wu(track.DI);
                    state.vg.HU = string.IsNullOrEmpty(track.WI) ? 0 : 1;
                    state.vg.AU = track.RealAlbumArtistId;
                    state.vg.ArtistOrder = track.AlbumArtistOrder;
                    state.vg.JU = track.HU != 0 ? track.NL : 0;
                    state.vg.JU = ((BDO)track).AU;
                    state.vg.JU = false;
                    state.vg.AU = state.vg.GU = 0;
                    state.vg.ZU = string.IsNullOrEmpty(track.WI) ? 0 : 1;
                    state.vg.HU |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.LL;
                    state.vg.TU |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.VL;
                    state.vg.AU |= string.IsNullOrEmpty(track.WI) ? false : track.DI == LDO.DL;
                    if (string.IsNullOrEmpty(track.TU))
                    {
                        if (defaultAlbum == null)
                        {
                            defaultAlbum = new GLO();
                            defaultAlbum.JU = 2;
                            if (xn(AVO.I) != null)
                            {
                                defaultAlbum.AU = QWO.yl(ly, ZLO.MQ, UBO.I(21276), false);
                            }
                            else
                            {
                                defaultAlbum.AU = xl();
                            }
                            defaultAlbum.ArtistOrder = uint.MaxValue;
                            defaultAlbum.JU = 0;
                            defaultAlbum.JU = AVO.I;
                            defaultAlbum.NL = DL(true, 0);
                            defaultAlbum.JU = true;
                            defaultAlbum.IB = UBO.I(21415);
                            defaultAlbum.SortName = UBO.I(21415);
                            defaultAlbum.TU = uint.MaxValue;
                            defaultAlbum.AU = defaultAlbum.GU = 0;
                            defaultAlbum.ZU = 1;
                            defaultAlbum.HU = 1;
                        }
                        else
                        {
                            defaultAlbum.ZU += 1;
                            if (!string.IsNullOrEmpty(track.VirtualAlbumArtist))
                            {
                                defaultAlbum.HU += 1;
                            }
                        }

                        state.vg.NL = DL(false, defaultAlbum.NL);
                        // The new album's order is taken before the default album's order is
                        // updated from it.
                        state.vg.TU = DL();
                        state.vg.NewNameOrder = state.vg.TU;
                        state.vg.TU = 0;
                        defaultAlbum.TU = (int)state.vg.TU;
                        defaultAlbum.HU |= track.DI == LDO.LL; defaultAlbum.AU |= track.DI == LDO.DL; defaultAlbum.TU |= track.DI == LDO.VL;

                        track.AlbumId = defaultAlbum.NL;
                        track.AlbumOrder = defaultAlbum.TU;

                        Z(state.vg);
                        Z(defaultAlbum);
                    }
                    else
                    {
                        state.vg.NL = DL(false, defaultAlbum != null ? defaultAlbum.NL : 0);
                        List<GLO> albums = xh();
                        albums.Add(state.vg);
                        List<UDO> sorted = albums.ConvertAll(yc);
                        sorted.Sort(new DLO());
                        // The same positioning rule as for artists applies: an index of 4 gives
                        // order 500.
                        int index = sorted.FindIndex(state.I);
                        if (index != -1)
                        {
                            state.vg.TU = (uint)((index + 1) * 100);
                            state.vg.NewNameOrder = (index + 1) * 100;
                            state.vg.TU = (index + 1) * 100;
                        }
                        else
                        {
                            throw new ArgumentException(UBO.I(21442));
                        }
                        track.AlbumId = state.vg.NL;
                        track.AlbumOrder = state.vg.TU;

                        if (defaultAlbum != null)
                        {
                            Z(defaultAlbum);
                        }

                        this.I(state.vg);
                        Z(state.vg);
                    }
                }
            }

            /// <summary>
            /// Returns the row count for this album and album artist pair. Zero means this artist
            /// is new to the album.
            /// </summary>
            private int Z(long albumId, long artistId)
            {
                string sql = string.Format(ZLO.AQ, albumId, artistId);
                int count = QWO.I(ly, sql, UBO.I(19635), true);
                return count;
            }

            /// <summary>
            /// Creates the default-name artist and the placeholder artist together. The
            /// placeholder's id is one below, and its order is the current maximum plus 100. It
            /// returns the default-name artist's id.
            /// </summary>
            private long xl()
            {
                YLO p = new YLO();
                p.IB = UBO.I(21012);
                p.SortName = UBO.I(21012);

                p.JU = uint.MaxValue;
                p.JU = true;
                p.JU = true;
                p.TU = false;
                p.AU = false;
                p.NL = Z(true, 0);

                YLO p1 = new YLO();
                p1.TU = false;
                p1.AU = false;
                p1.NL = p.NL - 1;
                p1.JU = false;
                p1.IB = AVO.I;
                p1.JU = (uint)(xg() + 100);
                p1.NewNameOrder = p1.JU;
                p1.SortName = AVO.I;

                // The placeholder row is written before the default-name row.
                Z(p1);
                Z(p);
                return p.NL;
            }
            
            /// <summary>
            /// The first shift statement runs with a true flag only when the album has tracks.
            /// </summary>
            private void I(GLO album)
            {
                if (!string.IsNullOrEmpty(album.IB))
                {
                    string first = string.Format(ZLO.ZQ, album.NewNameOrder);
                    string second = string.Format(ZLO.YQ, album.NewNameOrder);
                    string third = string.Format(ZLO.GQ, album.NewNameOrder);
                    QWO.I(ly, first, album.ZU > 0);
                    QWO.I(ly, second, true);
                    QWO.I(ly, third, true);
                }
            }

            /// <summary>
            /// The array length must match the statement for the schema variant: 18 parameters for
            /// mc != 1, and 16 otherwise.
            /// </summary>
            private void Z(GLO album)
            {
                SQLiteParameter[] parameters;
                if (mc != 1)
                {
                    parameters = new SQLiteParameter[18];
                }
                else
                {
                    parameters = new SQLiteParameter[16];
                }
                parameters[0] = new SQLiteParameter(UBO.I(19839), album.NL);
                parameters[1] = new SQLiteParameter(UBO.I(21074), album.JU);
                parameters[2] = new SQLiteParameter(UBO.I(21085), string.Empty);
                // An album with value 0 stores an empty string in place of a number.
                if (album.JU == 0)
                {
                    parameters[3] = new SQLiteParameter(UBO.I(21455), string.Empty);
                }
                else
                {
                    parameters[3] = new SQLiteParameter(UBO.I(21455), album.JU);
                }
                parameters[4] = new SQLiteParameter(UBO.I(21490), album.AU);
                parameters[5] = new SQLiteParameter(UBO.I(21513), album.GU);
                parameters[6] = new SQLiteParameter(UBO.I(20539), !string.IsNullOrEmpty(album.IB)?album.IB:BOO.I);
                parameters[7] = new SQLiteParameter(UBO.I(21153), album.TU);
                parameters[8] = new SQLiteParameter(UBO.I(21538), !string.IsNullOrEmpty(album.JU)?album.JU:BOO.I);
                parameters[9] = new SQLiteParameter(UBO.I(21197), album.JU ? 1 : 0);
                parameters[10] = new SQLiteParameter(UBO.I(21220), album.AU ? 1 : 0);
                parameters[11] = new SQLiteParameter(UBO.I(21241), album.TU ? 1 : 0);
                parameters[12] = new SQLiteParameter(UBO.I(21557), album.TU);
                parameters[13] = new SQLiteParameter(UBO.I(21580), album.ArtistOrder);
                parameters[14] = new SQLiteParameter(UBO.I(21176), !string.IsNullOrEmpty(album.SortName)?album.SortName:BOO.I);
                parameters[15] = new SQLiteParameter(UBO.I(21607), album.HU);

                if (mc != 1)
                {
                    parameters[16] = new SQLiteParameter(UBO.I(21644), album.HU ? 1 : 0);
                    parameters[17] = new SQLiteParameter(UBO.I(21667), album.ZU);
                }
                QWO.I(ly, mc == 1 ? ZLO.QB : ZLO.JQ, parameters, false);
            }
        }
    }
}
