using System;
using System.Collections.Generic;
using System.Data.SQLite;

using A.S;
using A.I;
using A.BW;

using A.I.A.PC;
using A.AJ.RA;
using A.AJ;
using A.AJ.A.PB;
using A.AJ.MM;
using A.AJ.A.MM.QC;
using A.BB;
using A.S.IB;

namespace A {
    internal partial class WWO : PDO, ZUV, IDisposable {
        #region Sql Command
        private partial class HLO {
            /// <summary>
            /// The list of entries held by this helper; the shown methods read and write the
            /// database directly rather than through it.
            /// </summary>
            public List<ULO> Entries { get; }

            public List<long> EntryIds { get; }

            public bool HasChanges { get; }

            /// <summary>
            /// Looks up one album row. With a name it matches by name, otherwise by order; when
            /// secondName is given it is added as an extra match parameter. The query text and the
            /// column set change with mc == 1, so both sides of each pair must stay in step.
            /// </summary>
            private WWO.GLO I(LDO kind, string name, int order, string secondName) {
                List<Dictionary<string, object>> rows = ZPO.I;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter(UBO.I(21074), (object) wu(kind)));
                string sql = string.Empty;
                if (string.IsNullOrEmpty(name)) {
                    if (string.IsNullOrEmpty(secondName)) {
                        sql = mc == 1 ? WWO.ZLO.UQ : WWO.ZLO.BQ;
                        parameters.Add(new SQLiteParameter(UBO.I(19781), (object) order));
                    } else {
                        sql = mc == 1 ? WWO.ZLO.CQ : WWO.ZLO.WQ;
                        parameters.Add(new SQLiteParameter(UBO.I(19781), (object) order));
                        parameters.Add(new SQLiteParameter(UBO.I(21690), (object) secondName));
                    }
                } else {
                    if (string.IsNullOrEmpty(secondName)) {
                        sql = mc == 1 ? WWO.ZLO.DB : WWO.ZLO.VQ;
                        parameters.Add(new SQLiteParameter(UBO.I(20539), (object) name));
                    } else {
                        sql = mc == 1 ? WWO.ZLO.LB : WWO.ZLO.OQ;
                        parameters.Add(new SQLiteParameter(UBO.I(20539), (object) name));
                        parameters.Add(new SQLiteParameter(UBO.I(21690), (object) secondName));
                    }
                }
                // Only the first row is used when several match; when none match or the query
                // returns null, the result is null.
                rows = QWO.I
                    (ly, sql, (SQLiteParameter []) parameters.ToArray(), mc == 1 ? mk : mj);
                if (rows != null) {
                    if (rows.Count > 0) {
                        WWO.GLO result = xw(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the highest stored order plus 100, so a new entry sorts after every existing
            /// one. For example, a maximum of 700 gives 800. The count read first is not used.
            /// </summary>
            private int DL() {
                int count = QWO.I(ly, WWO.ZLO.RQ, UBO.I(20804), true);
                int maxOrder = QWO.I(ly, WWO.ZLO.IQ, UBO.I(20550), true);
                return maxOrder + 100;
            }

            /// <summary>
            /// Maps an item kind to the numeric kind stored with album rows: WL gives 3, OL gives
            /// 4, BL gives 6, and any other kind gives 2. The value is bound as the first query
            /// parameter in I(kind, name, order, secondName).
            /// </summary>
            private int wu(LDO kind) {
                switch (kind) {
                    case LDO.WL: return 3;
                    case LDO.OL: return 4;
                    case LDO.BL: return 6;
                    default: return 2;
                }
            }

            /// <summary>
            /// An id of 0 selects the query that takes no id. Any other id is formatted straight
            /// into the SQL text. The result is non-null only when exactly one row comes back; zero
            /// rows or several rows both give null.
            /// </summary>
            private WWO.GLO xs(long id) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (id == 0L) {
                    if (mc != 1) { rows = QWO.I(ly, WWO.ZLO.LQ, mj); } else {
                        rows = QWO.I(ly, WWO.ZLO.FQ, mk);
                    }
                } else {
                    string format = mc == 1 ? WWO.ZLO.WB : WWO.ZLO.PQ;
                    string sql = string.Format(format, (object) id);
                    rows = QWO.I
                        (ly, sql, mc == 1 ? mk : mj);
                }
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.GLO result = xw(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Loads every album row, using the column set that matches mc. The result is an empty
            /// list, never null, when nothing is found.
            /// </summary>
            private List<WWO.GLO> xh() {
                string sql = mc == 1 ? WWO.ZLO.KQ : WWO.ZLO.UW;
                SQLiteHelper connection = ly;
                string query = sql;
                string [] columns;
                if (mc != 1) {
                    columns = mj;
                } else {
                    columns = mk;
                }
                List<Dictionary<string, object>> rows = QWO.I
                    (connection, query, columns);
                List<WWO.GLO> list = new List<WWO.GLO>();
                if (rows != null && rows.Count != 0) {
                    Dictionary<string, object> row;
                    using (var enumerator = rows.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            row = enumerator.Current;
                            WWO.GLO item = xw(row);
                            list.Add(item);
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Builds an album record from one row. Columns that JPO.I flags fall back to -1 for
            /// the numeric ids, and to an empty string or 0 for the others. The two columns inside
            /// the mc != 1 block are read only in that mode, since the other column set does not
            /// request them.
            /// </summary>
            private WWO.GLO xw(Dictionary<string, object> row) {
                WWO.GLO item = new WWO.GLO();
                item.JU = Convert.ToInt32(row [UBO.I(20530)]);
                item.HU = Convert.ToInt32(row [UBO.I(20781)]);
                WWO.GLO target = item;
                long value;
                if (JPO.I(row [UBO.I(21699)]) != null) {
                    value = -1L;
                } else {
                    value = Convert.ToInt64(row [UBO.I(21699)]);
                }
                target.AU = value;
                item.ArtistOrder = JPO.I(row [UBO.I(21716)]) == null
                    ? Convert.ToInt64(row [UBO.I(21716)])
                    : -1L;
                item.JU = Convert.ToInt64(row [UBO.I(21741)]);
                item.JU = JPO.I(row [UBO.I(21760)]) == null
                    ? row [UBO.I(21760)].ToString ()
                    : string.Empty;
                item.TU = Convert.ToInt32(row [UBO.I(21382)]) == 1;
                item.AU = Convert.ToInt32(row [UBO.I(21363)]) == 1;
                item.NL = Convert.ToInt64(row [UBO.I(14496)]);
                item.JU = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                if (mc != 1) {
                    item.HU = Convert.ToInt32(row [UBO.I(21777)]) == 1;
                    item.ZU = Convert.ToInt32(row [UBO.I(18414)]);
                }
                item.IB = JPO.I(row [UBO.I(20379)]) == null
                    ? row [UBO.I(20379)].ToString ()
                    : string.Empty;
                item.SortName = JPO.I(row [UBO.I(21323)]) == null
                    ? row [UBO.I(21323)].ToString ()
                    : string.Empty;
                item.TU = Convert.ToInt64(row [UBO.I(21302)]);
                item.AU = JPO.I(row [UBO.I(21798)]) == null
                    ? Convert.ToInt32(row [UBO.I(21798)])
                    : 0;
                item.TU = JPO.I(row [UBO.I(21825)]) == null
                    ? Convert.ToInt32(row [UBO.I(21825)])
                    : 0;
                item.GU = Convert.ToInt32(row [UBO.I(21846)]);
                return item;
            }

            /// <summary>
            /// Picks a new id. With high set it goes above the current maximum: 1000 is added, or
            /// only 1 once the maximum is within 1000 of long.MaxValue, so the addition never
            /// overflows. An empty table starts at 8888888888888888889. Without high it goes 2
            /// below the current minimum, or uses the absolute value of LUV.I() when the table is
            /// empty. The reference argument is not read.
            /// </summary>
            private long DL(bool high, long reference) {
                long id = 0L;
                if (high) {
                    id = QWO.yl(ly, WWO.ZLO.NQ, UBO.I(21276), true);
                    if (id == 0L) {
                        id = 8888888888888888889L;
                    } else {
                        if (id < ((9223372036854774807L)))
                            id += 1000L;
                        else
                            id++;
                    }
                } else {
                    id = QWO.yl(ly, WWO.ZLO.XQ, UBO.I(21289), true);
                    if (id == 0L) {
                        id = Math.Abs(LUV.I());
                    } else { id -= 2L; }
                }
                return id;
            }

            /// <summary>
            /// Gives the track an artist id and order, creating the artist row when needed, and
            /// keeps the order values of the other artists consistent with the new one.
            /// </summary>
            public void OL(DeviceTrack track) {
                WWO.HLO.MLO closure = new WWO.HLO.MLO();
                WWO.FLO existing;
                string sql;
                WWO.FLO extra;
                if (!string.IsNullOrEmpty(track.VirtualArtist)) {
                    // An existing artist is reused. Its album count goes up only when this album
                    // is not yet linked to it, so adding a second track from the same album does
                    // not count the album twice.
                    existing = this.I(false, track.VirtualArtist);
                    if (existing != null) {
                        if (track.DI != LDO.OL) {
                            track.TrackArtistId = existing.NL;
                        }
                        track.TrackArtistOrder = (int) existing.JU;
                        existing.TU |= track.DI == LDO.VL;
                        existing.AU |= track.DI == LDO.DL;
                        if (DL(existing.NL, track.AlbumId) == 0) { existing.AU += 1; }
                        string format =
                            WWO.ZLO.YB;
                        object [] args = XOO.I(4);
                        args [0] = (object) existing.AU;
                        args [1] = (object) (existing.AU ? 1 : 0);
                        args [2] = (object) (existing.TU ? 1 : 0);
                        args [3] = (object) existing.NL;
                        sql = string.Format
                            ( format,
                              args );
                        QWO.I(ly, sql, false);
                        // For kind OL a separate row is added at the end, the track points to it
                        // instead of to the shared artist, and the method returns.
                        if (track.DI == LDO.OL) {
                            extra = new WWO.FLO();
                            extra.NL = WL() + 1;
                            extra.JU = extra.NL;
                            extra.HU = true;
                            extra.IB = track.VirtualArtist;
                            extra.SortName = track.VirtualSortArtist;
                            track.TrackArtistId = extra.NL;
                            this.I(extra);
                        }
                        return;
                    }
                }
                // Rows from the first query are pulled out here and written back further down with
                // fresh ids placed after the new entry. The SQL at this step runs only when such
                // rows exist.
                List<WWO.FLO> pending = this.I(true, 0);
                if (pending.Count != 0) {
                    QWO.I(ly, WWO.ZLO.RB, false);
                }
                // The unknown-artist row is read before the SQL at this step runs, and it is
                // written back further down with a new order.
                WWO.FLO unknown = this.I(true, string.Empty);
                closure.vh = new WWO.FLO();
                if (unknown != null) {
                    QWO.I(ly, WWO.ZLO.IB, false);
                }
                if (string.IsNullOrEmpty(track.VirtualArtist)) {
                    bool created = false;
                    if (unknown != null) {
                        track.TrackArtistId = unknown.NL;
                        // A track without an artist goes into the unknown row, ordered 100 past
                        // the current last order.
                        track.TrackArtistOrder = LL() + 100;
                        unknown.JU = unknown.NL;
                        if (DL(unknown.NL, track.AlbumId) == 0) { unknown.AU += 1; }
                        unknown.TU |= track.DI == LDO.VL;
                        unknown.AU |= track.DI == LDO.DL;
                        unknown.NewNameOrder = unknown.JU;
                        this.I(unknown);
                    } else {
                        Z(closure.vh);
                        unknown = new WWO.FLO();
                        unknown.AU = 1;
                        unknown.TU |= track.DI == LDO.VL;
                        // A new unknown row gets the order 4294967295, so it always sorts after
                        // every named artist.
                        unknown.TU = 1;
                        unknown.AU |= track.DI == LDO.DL;
                        unknown.NL = closure.vh.NL + 1;
                        unknown.JU = unknown.NL;
                        unknown.JU = true;
                        unknown.IB = UBO.I(21012);
                        unknown.SortName = UBO.I(21012);
                        unknown.JU = 4294967295L;
                        unknown.NewNameOrder = 4294967295L;
                        track.TrackArtistId = unknown.NL;
                        track.TrackArtistOrder = (int) closure.vh.JU;
                        this.I(closure.vh);
                        this.I(unknown);
                        created = true;
                    }
                    int nextId = WL();
                    WWO.FLO item;
                    using (var enumerator = pending.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            item = enumerator.Current;
                            nextId++;
                            item.NL = nextId;
                            item.JU = nextId;
                            this.I(item);
                        }
                    }
                    if (created) {
                        string shiftSql = string.Format
                            (WWO.ZLO.CB, unknown.NL - 1);
                        QWO.I(ly, shiftSql, true);
                    }
                } else {
                    closure.vh.AU = 1;
                    closure.vh.TU = 0;
                    closure.vh.TU |= track.DI == LDO.VL;
                    closure.vh.AU |= track.DI == LDO.DL;
                    closure.vh.NL = WL() + 1;
                    closure.vh.JU = false;
                    closure.vh.IB = track.VirtualArtist;
                    closure.vh.SortName = track.VirtualSortArtist;
                    WWO.FLO placeholder;
                    if (track.DI == LDO.OL) {
                        placeholder = new WWO.FLO();
                        placeholder.NL = -1;
                        placeholder.HU = true;
                        placeholder.IB = track.VirtualArtist;
                        placeholder.SortName = track.VirtualSortArtist;
                        pending.Add(placeholder);
                    }
                    List<WWO.FLO> artists = this.I(false, 0);
                    List<WWO.FLO> source = artists;
                    if (my == null) { my = new Converter<WWO.FLO, UDO>(yd); }
                    // The new artist is placed by sorting every existing artist together with it
                    // using DLO. Its position then gives its id (index + 1) and its order ((index
                    // + 1) * 100). For example, index 2 gives id 3 and order 300.
                    List<UDO> sorted = source.ConvertAll<UDO> (my);
                    sorted.Add(closure.vh);
                    sorted.Sort(new DLO());
                    int index = sorted.FindIndex(closure.I);
                    if (index != -1) {
                        closure.vh.JU = index + 1;
                        closure.vh.JU = (long) ((index + 1) * 100);
                        closure.vh.NewNameOrder = (index + 1) * 100;
                    } else {
                        // The new entry was added to the list just before sorting, so it can be
                        // missing only if DLO or the match predicate fails to find it again.
                        throw new ArgumentException(UBO.I(21859));
                    }
                    QWO.I
                        (ly, string.Format(WWO.ZLO.HB, (closure.vh.JU) - 1), true);
                    int total = sorted.Count * 100;
                    // The artists after the insertion point are each shifted by one id and get
                    // order (i + 1) * 100. isLast stays true only when nothing follows the new
                    // artist.
                    artists.Insert(closure.vh.JU - 1, closure.vh);
                    bool isLast = true;
                    int i;
                    WWO.FLO artist;
                    for (i = 0; i < artists.Count; i++) {
                        artist = artists [i];
                        if (i >= (closure.vh.JU - 1)) {
                            if (i != (closure.vh.JU - 1)) {
                                artist.JU = i + 1;
                                artist.NewNameOrder = (i + 1) * 100;
                                isLast = false;
                            }
                            this.I(artist);
                        }
                    }
                    if (track.DI != LDO.OL) {
                        track.TrackArtistId = closure.vh.JU;
                    }
                    track.TrackArtistOrder = (int) closure.vh.NewNameOrder;
                    if (unknown != null) {
                        // Unknown stays last, with an order one past the count of named artists.
                        unknown.JU = (total / 100) + 1;
                        unknown.NewNameOrder = unknown.JU;
                        this.I(unknown);
                    }
                    string updateSql = string.Format(WWO.ZLO.FB, closure.vh.JU);
                    QWO.I(ly, updateSql, isLast);
                    int lastId = WL();
                    WWO.FLO pendingItem;
                    using (var pendingEnumerator = pending.GetEnumerator()) {
                        while (pendingEnumerator.MoveNext()) {
                            pendingItem = pendingEnumerator.Current;
                            lastId++;
                            pendingItem.NL = lastId;
                            pendingItem.JU = lastId;
                            this.I(pendingItem);
                        }
                    }
                    if (track.DI == LDO.OL) {
                        track.TrackArtistId = lastId;
                    }
                }
            }

            /// <summary>
            /// Writes an artist row. When HU is set, only the id, name and sort name are bound, and
            /// the query GB is used; this is the form used for the separate rows made for kind OL.
            /// An empty name or sort name is stored as BOO.I instead of an empty string.
            /// </summary>
            public void I(WWO.FLO artist) {
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter(UBO.I(19839), artist.JU));
                List<SQLiteParameter> list = parameters;
                string nameKey = UBO.I(20539);
                object nameValue;
                if (string.IsNullOrEmpty(artist.IB)) {
                    nameValue = BOO.I;
                } else {
                    nameValue = artist.IB;
                }
                list.Add(new SQLiteParameter(nameKey, nameValue));
                if (!artist.HU) {
                    parameters.Add(new SQLiteParameter(UBO.I(21153), artist.NewNameOrder));
                }
                parameters.Add(new SQLiteParameter(UBO.I(21176),
                                          !string.IsNullOrEmpty(artist.SortName)
                                              ? artist.SortName : BOO.I));
                if (!artist.HU) {
                    parameters.Add(new SQLiteParameter(UBO.I(21220), artist.AU ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21241), artist.TU ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21870), artist.TU));
                    parameters.Add(new SQLiteParameter(UBO.I(21197), artist.JU ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21925), artist.AU));
                }
                string sql = !artist.HU
                    ? WWO.ZLO.ZB
                    : WWO.ZLO.GB;
                QWO.I(ly,
                      sql, (SQLiteParameter [])
                                  parameters.ToArray(), false);
            }

            /// <summary>
            /// An id of 0 picks one of two list queries depending on the flag. Any other id is
            /// formatted into TB. The result is an empty list, never null.
            /// </summary>
            private List<WWO.FLO> I(bool flag, int id) {
                List<WWO.FLO> list = new List<WWO.FLO>();
                string sql = string.Empty;
                if (id == 0) {
                    sql = !flag ? WWO.ZLO.VB : WWO.ZLO.XB;
                } else {
                    sql = string.Format(WWO.ZLO.TB, id);
                }
                List<Dictionary<string, object>> rows = QWO.I(ly, sql, ml);
                if (rows != null) {
                    if (rows.Count > 0) {
                        Dictionary<string, object> row;
                        using (var enumerator = rows.GetEnumerator()) {
                            while (enumerator.MoveNext()) {
                                row = enumerator.Current;
                                WWO.FLO item = xx(row);
                                list.Add(item);
                            }
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Prepares the row that comes before a new unknown row: id one past the maximum, order
            /// 100 past the last order, and AVO.I used as both its name and its sort name.
            /// </summary>
            private void Z(WWO.FLO artist) {
                artist.AU = 0;
                artist.TU = false;
                artist.TU = 0;
                artist.AU = false;
                artist.NL = WL() + 1;
                artist.JU = artist.NL;
                artist.JU = false;
                artist.IB = AVO.I;
                artist.SortName = AVO.I;
                artist.JU = LL() + 100;
                artist.NewNameOrder = artist.JU;
            }

            /// <summary>
            /// Returns the unknown row, or the artist matching the given name. The result is null
            /// unless exactly one row matches.
            /// </summary>
            private WWO.FLO I(bool unknown, string name) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (unknown) {
                    string sql = WWO.ZLO.PB;
                    rows = QWO.I(ly, sql, ml);
                } else {
                    List<SQLiteParameter> parameters =
                        new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter(UBO.I(20539), name));
                    rows = QWO.I(ly, WWO.ZLO.SB,
                            (SQLiteParameter []) parameters.ToArray(), ml);
                }
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.FLO result = xx(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Counts the links between this artist and this album. A count of 0 means the album is
            /// new for this artist.
            /// </summary>
            private int DL(int artistId, long albumId) {
                string sql = string.Format
                    (WWO.ZLO.NB, artistId, albumId);
                int count =
                    QWO.I(ly, sql, UBO.I(19635), true);
                return count;
            }

            private WWO.FLO xx(Dictionary<string, object> row) {
                WWO.FLO item = new WWO.FLO();
                item.AU = Convert.ToInt32(row [UBO.I(21950)]);
                item.TU = Convert.ToInt32(row [UBO.I(21973)]) == 1;
                item.TU = Convert.ToInt32(row [UBO.I(21984)]);
                item.AU = Convert.ToInt32(row [UBO.I(21363)]) == 1;
                item.NL = Convert.ToInt32(row [UBO.I(14496)]);
                item.JU = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                item.IB = JPO.I(row [UBO.I(20379)]) == null
                    ? row [UBO.I(20379)].ToString ()
                    : string.Empty;
                item.SortName = JPO.I(row [UBO.I(21323)]) == null
                    ? row [UBO.I(21323)].ToString ()
                    : string.Empty;
                // HU is true when the column flagged by JPO.I is present, and that column is then
                // read as 0.
                item.HU = (JPO.I(row [UBO.I(21302)]) == null) ? false : true;
                item.JU = JPO.I(row [UBO.I(21302)]) == null
                    ? Convert.ToInt64(row [UBO.I(21302)]) : 0;
                return item;
            }

            private int LL() {
                int value = QWO.I(ly, WWO.ZLO.MB,
                              UBO.I(20550), true);
                return value;
            }

            private int WL() {
                int value = QWO.I(ly, WWO.ZLO.JB,
                              UBO.I(21276), true);
                return value;
            }

            /// <summary>
            /// Gives the track a genre, in the same way the artist path does. Genre order is kept
            /// as the position times 100.
            /// </summary>
            private void PL(DeviceTrack track) {
                WWO.HLO.JLO closure = new WWO.HLO.JLO();
                WWO.KLO unknown = ye(true, string.Empty);
                if (unknown != null) { QWO.I(ly, WWO.ZLO.SV, false); }
                closure.vi = new WWO.KLO();
                if (string.IsNullOrEmpty(track.QI)) {
                    if (unknown != null) {
                        // The artist and album counts change only for track kinds other than DL
                        // and VL, and only when the genre is not yet linked to that album artist
                        // or that album.
                        if (!xp(track)) {
                            int artistCount = 0;
                            int albumCount = 0;
                            DL
                                (ref artistCount, ref albumCount, unknown.NL, track.AlbumId,
                                 track.AlbumArtistId);
                            if (artistCount == 0) { unknown.JU += 1; }
                            if (albumCount == 0) { unknown.AU += 1; }
                        }
                    } else {
                        unknown = new WWO.KLO();
                        unknown.AU = xp(track) ? 0 : 1;
                        unknown.JU = xp(track) ? 0 : 1;
                        unknown.JU = 4294967295L;
                        unknown.NL = QL() + 1;
                        unknown.JU = true;
                        unknown.IB = UBO.I(22003);
                    }
                    unknown.AU |= track.DI == LDO.DL;
                    unknown.NewGenreOrder = unknown.JU;
                    track.GenreId = unknown.NL;
                    // The order for the unknown genre comes from its id, not from a sorted
                    // position.
                    track.GenreOrder = unknown.NL * 100;
                    Z(unknown);
                } else {
                    WWO.KLO existing = ye(false, track.QI);
                    if (existing != null) {
                        track.GenreId = existing.NL;
                        track.GenreOrder = (int) existing.JU * 100;
                        if (!xp(track)) {
                            int artistCount = 0;
                            int albumCount = 0;
                            DL
                                (ref artistCount, ref albumCount, existing.NL, track.AlbumId,
                                 track.AlbumArtistId);
                            if (artistCount == 0) { existing.JU += 1; }
                            if (albumCount == 0) { existing.AU += 1; }
                            string sql = string.Format
                                (WWO.ZLO.JV, existing.AU, existing.JU,
                                 existing.NL);
                            QWO.I(ly, sql, false);
                        }
                    } else {
                        closure.vi.AU = xp(track) ? 0 : 1;
                        closure.vi.JU = xp(track) ? 0 : 1;
                        closure.vi.AU |= track.DI == LDO.DL;
                        closure.vi.NL = QL() + 1;
                        closure.vi.JU = false;
                        closure.vi.IB = track.QI;
                        closure.vi.SortName = closure.vi.IB;
                        List<WWO.KLO> genres = this.I(false);
                        List<WWO.KLO> source = genres;
                        if (mz == null) { mz = new Converter<WWO.KLO, UDO>(yh); }
                        List<UDO> sorted =
                            source.ConvertAll<UDO> (mz);
                        sorted.Add(closure.vi);
                        sorted.Sort(new DLO());
                        int index = sorted.FindIndex(closure.I);
                        if (index != -1) {
                            closure.vi.JU = index + 1;
                            closure.vi.NewGenreOrder = index + 1;
                            track.GenreOrder = (index + 1) * 100;
                            track.GenreId = closure.vi.NL;
                        } else {
                            throw new ArgumentException
                                (UBO.I(22030));
                        }
                        string shiftSql =
                            string.Format(WWO.ZLO.RV, closure.vi.JU);
                        string orderSql = string.Format
                            (WWO.ZLO.MV, closure.vi.NewGenreOrder * 100L);
                        // The order query runs before the id query, because it is keyed by the
                        // order value. Both receive true only when the new genre sorts last.
                        QWO.I(ly, orderSql, index == (sorted.Count - 1));
                        QWO.I(ly, shiftSql, index == (sorted.Count - 1));
                        Z(closure.vi);
                    }
                    if (unknown != null) {
                        // The unknown genre moves to the id just past the current maximum, so it
                        // stays after the genre that was just added.
                        unknown.NL = QL() + 1;
                        unknown.NewGenreOrder = unknown.JU;
                        Z(unknown);
                    }
                }
            }

            /// <summary>
            /// True for every track kind except DL and VL.
            /// </summary>
            private bool xp(DeviceTrack track) {
                return !(track.DI == LDO.DL || track.DI == LDO.VL);
            }

            /// <summary>
            /// Takes out one genre. Ids and orders above it are each lowered by one, except that
            /// the order 4294967295 is never changed, so the unknown genre keeps its fixed order.
            /// </summary>
            private void I(WWO.KLO removed) {
                List<WWO.KLO> genres = this.I(false);
                QWO.I(ly, WWO.ZLO.PV, genres.Count > 1);
                int i;
                WWO.KLO genre;
                for (i = 0; i < genres.Count; i++) {
                    genre = genres [i];
                    if (genre.NL > removed.NL) { genre.NL -= 1; }
                    if (genre.JU > removed.JU) { if (genre.JU != 4294967295L) { genre.JU -= 1; } }
                    genre.NewGenreOrder = genre.JU;
                    Z(genre);
                }
                string orderSql = string.Format
                    (WWO.ZLO.CX, removed.JU * 100L);
                string idSql = string.Format(WWO.ZLO.UX, removed.NL);
                QWO.I(ly, orderSql, true);
                QWO.I(ly, idSql, true);
            }

            /// <summary>
            /// Uses the query UB when the flag is false and DV when it is true. The result is an
            /// empty list, never null.
            /// </summary>
            private List<WWO.KLO> I(bool flag) {
                List<WWO.KLO> list = new List<WWO.KLO>();
                string sql = !flag
                    ? WWO.ZLO.UB
                    : WWO.ZLO.DV;
                List<Dictionary<string, object>> rows =
                    QWO.I(ly, sql, mm);
                if (rows != null) {
                    if (rows.Count > 0) {
                        for (int i = 0; i < rows.Count; i++) {
                            WWO.KLO item = xy(rows [i]);
                            list.Add(item);
                        }
                    }
                }
                return list;
            }

            private WWO.KLO xy(Dictionary<string, object> row) {
                WWO.KLO item = new WWO.KLO();
                item.AU = Convert.ToInt32(row [UBO.I(20804)]);
                item.JU = Convert.ToInt32(row [UBO.I(20781)]);
                item.JU = Convert.ToInt64(row [UBO.I(22041)]);
                WWO.KLO target = item;
                int flag;
                if (Convert.ToInt32(row [UBO.I(22064)]) == 1) {
                    flag = 1;
                } else {
                    flag = 0;
                }
                target.AU = flag != 0;
                item.NL = Convert.ToInt32(row [UBO.I(22083)]);
                item.JU = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                item.IB = JPO.I(row [UBO.I(22088)]) == null
                    ? row [UBO.I(22088)].ToString ()
                    : string.Empty;
                item.SortName = item.IB;
                return item;
            }

            private WWO.KLO ye(bool unknown, string name) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (unknown) {
                    string sql = WWO.ZLO.LV;
                    rows = QWO.I(ly, sql, mm);
                } else {
                    List<SQLiteParameter> parameters =
                        new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter(UBO.I(22099), name));
                    rows = QWO.I(ly, WWO.ZLO.WV,
                            (SQLiteParameter []) parameters.ToArray(), mm);
                }
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.KLO result = xy(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            private void DL
                (ref int artistCount, ref int albumCount, int genreId, long albumId, long albumArtistId) {
                string artistSql = string.Format(WWO.ZLO.BV, genreId, albumArtistId);
                string albumSql = string.Format
                    (WWO.ZLO.VV, genreId, albumId);
                artistCount = QWO.I(ly, artistSql, UBO.I(19635), true);
                albumCount = QWO.I(ly, albumSql, UBO.I(19635), true);
            }

            private List<int> xi() {
                List<int> ids = new List<int>();
                List<object> values = QWO.I(ly, WWO.ZLO.QV,
                                       UBO.I(22112));
                if (values != null) {
                    object value;
                    using (var enumerator = values.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            value = enumerator.Current;
                            // The cast assumes every returned value is stored as a long. Any other
                            // type throws, and values above int.MaxValue wrap when cast to int.
                            long id = (long) value;
                            ids.Add((int) id);
                        }
                    }
                }
                return ids;
            }

            private int QL() {
                int value = QWO.I(ly, WWO.ZLO.OV, UBO.I(20550), true);
                return value;
            }

            /// <summary>
            /// Writes one genre with parameters, picking the query that matches mc. The order bound
            /// here is NewGenreOrder, so callers must set it before calling.
            /// </summary>
            private void Z(WWO.KLO genre) {
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter(UBO.I(19809), genre.NL));
                parameters.Add(new SQLiteParameter(UBO.I(22099), genre.IB));
                parameters.Add(new SQLiteParameter(UBO.I(19781),
                                          genre.NewGenreOrder));
                List<SQLiteParameter> list = parameters;
                string key = UBO.I(22129);
                int flag;
                if (genre.JU) {
                    flag = 1;
                } else {
                    flag = 0;
                }
                list.Add(new SQLiteParameter(key, flag));
                parameters.Add(new SQLiteParameter(UBO.I(22146), genre.AU ? 1 : 0));
                parameters.Add(new SQLiteParameter(UBO.I(22165), genre.JU));
                parameters.Add(new SQLiteParameter(UBO.I(22190), genre.AU));
                QWO.I
                    (ly, mc == 1 ? WWO.ZLO.NV : WWO.ZLO.XV,
                     (SQLiteParameter []) parameters.ToArray(),
                     false);
            }

            /// <summary>
            /// Gives the track the next physical order and saves it both to the database and to the
            /// track.
            /// </summary>
            private void SL(DeviceTrack track) {
                long id = xe();
                int order = BL();
                string sql = string.Format
                    (WWO.ZLO.HV, track.NL, id, order);
                QWO.I(ly, sql, false);
                track.PhysicalOrder = order;
            }

            private int BL() {
                int value = QWO.I(ly, WWO.ZLO.AV, UBO.I(20550), true);
                return value;
            }
            #endregion
        }
    }
}
