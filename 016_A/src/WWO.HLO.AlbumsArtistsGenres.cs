/*
 * Reads and writes album, artist and genre rows in a SQLite library database through QueryHelper,
 * and maps result rows into AlbumRecord, IntIdRecord and GenreRecord objects. Album lookups pick
 * their query and column set from deviceIndex == 1. OL and PL take a DeviceTrack and find or
 * create its artist or genre. A new entry is placed by sorting it among the existing rows, the
 * rows after it are shifted, and the resulting id and order are written back onto the track. New
 * ids and orders come from scalar queries (WL, LL, QL, BL) run just before each write, so changing
 * the order of calls changes the numbers assigned.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace A {
    internal partial class WWO : PDO, ZUV, IDisposable {
        #region Sql Command
        private partial class HLO {
            /// <summary>
            /// Looks up one album row. With a name it matches by name, otherwise by order; when
            /// secondName is given it is added as an extra match parameter. The query text and the
            /// column set change with deviceIndex == 1, so both sides of each pair must stay in step.
            /// </summary>
            private WWO.AlbumRecord I(LDO kind, string name, int order, string secondName) {
                List<Dictionary<string, object>> rows = ZPO.I;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                // The first parameter in every branch is the numeric kind code from wu, so each
                // branch below only adds the order or name value and, when present, secondName.
                parameters.Add(new SQLiteParameter(UBO.I(21074), (object) wu(kind)));
                string sql = string.Empty;
                // An empty name selects the by-order queries. Within each of the four cases, the
                // deviceIndex == 1 query is the one paired with movieInfoColumnsShort further
                // down.
                if (string.IsNullOrEmpty(name)) {
                    if (string.IsNullOrEmpty(secondName)) {
                        sql = deviceIndex == 1 ? WWO.ZLO.UQ : WWO.ZLO.BQ;
                        parameters.Add(new SQLiteParameter(UBO.I(19781), (object) order));
                    } else {
                        sql = deviceIndex == 1 ? WWO.ZLO.CQ : WWO.ZLO.WQ;
                        parameters.Add(new SQLiteParameter(UBO.I(19781), (object) order));
                        parameters.Add(new SQLiteParameter(UBO.I(21690), (object) secondName));
                    }
                } else {
                    if (string.IsNullOrEmpty(secondName)) {
                        sql = deviceIndex == 1 ? WWO.ZLO.DB : WWO.ZLO.VQ;
                        parameters.Add(new SQLiteParameter(UBO.I(20539), (object) name));
                    } else {
                        sql = deviceIndex == 1 ? WWO.ZLO.LB : WWO.ZLO.OQ;
                        parameters.Add(new SQLiteParameter(UBO.I(20539), (object) name));
                        parameters.Add(new SQLiteParameter(UBO.I(21690), (object) secondName));
                    }
                }
                // The column set is chosen by the same deviceIndex test as the query, so xw finds
                // the columns it reads.
                rows = QueryHelper.SelectRows
                    (libraryDb, sql, (SQLiteParameter []) parameters.ToArray(), deviceIndex == 1 ? movieInfoColumnsShort : movieInfoColumnsFull);
                // If several rows match, only the first is mapped. A null or empty result gives
                // null.
                if (rows != null) {
                    if (rows.Count > 0) {
                        WWO.AlbumRecord result = xw(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns 100 above the value of the second scalar query, so a new album lands after
            /// every existing one with a gap of 100. For example, a maximum of 700 returns 800.
            /// </summary>
            private int DL() {
                int count = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.RQ, UBO.I(20804), true);
                int maxOrder = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.IQ, UBO.I(20550), true);
                return maxOrder + 100;
            }

            /// <summary>
            /// Maps a kind to the code bound as the first album lookup parameter. Any kind other
            /// than WL, OL and BL falls back to 2.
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
            /// Loads one album by id. An id of 0 runs a fixed query without an id, so callers
            /// cannot look up a real row with id 0.
            /// </summary>
            private WWO.AlbumRecord xs(long id) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (id == 0L) {
                    if (deviceIndex != 1) { rows = QueryHelper.SelectRows(libraryDb, WWO.ZLO.LQ, movieInfoColumnsFull); } else {
                        rows = QueryHelper.SelectRows(libraryDb, WWO.ZLO.FQ, movieInfoColumnsShort);
                    }
                } else {
                    string format = deviceIndex == 1 ? WWO.ZLO.WB : WWO.ZLO.PQ;
                    // The id is formatted into the SQL text rather than bound as a parameter. It
                    // is a long, so only digits and a sign can appear.
                    string sql = string.Format(format, (object) id);
                    rows = QueryHelper.SelectRows
                        (libraryDb, sql, deviceIndex == 1 ? movieInfoColumnsShort : movieInfoColumnsFull);
                }
                // A record is returned only when exactly one row comes back. No row or several
                // rows both give null.
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.AlbumRecord result = xw(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Loads every album row, using the column set that matches deviceIndex. The result is an empty
            /// list, never null, when nothing is found.
            /// </summary>
            private List<WWO.AlbumRecord> xh() {
                string sql = deviceIndex == 1 ? WWO.ZLO.KQ : WWO.ZLO.UW;
                SQLiteHelper connection = libraryDb;
                string query = sql;
                string [] columns;
                if (deviceIndex != 1) {
                    columns = movieInfoColumnsFull;
                } else {
                    columns = movieInfoColumnsShort;
                }
                // SelectRows may return null. That case is handled like an empty result below.
                List<Dictionary<string, object>> rows = QueryHelper.SelectRows
                    (connection, query, columns);
                List<WWO.AlbumRecord> list = new List<WWO.AlbumRecord>();
                if (rows != null && rows.Count != 0) {
                    Dictionary<string, object> row;
                    // Rows are mapped by xw in the order the query returned them.
                    using (var enumerator = rows.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            row = enumerator.Current;
                            WWO.AlbumRecord item = xw(row);
                            list.Add(item);
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Builds an album record from one row. Columns that JPO.I flags fall back to -1 for
            /// the numeric ids, and to an empty string or 0 for the others. The two columns inside
            /// the deviceIndex != 1 block are read only in that mode, since the other column set does not
            /// request them.
            /// </summary>
            private WWO.AlbumRecord xw(Dictionary<string, object> row) {
                WWO.AlbumRecord item = new WWO.AlbumRecord();
                // Columns read without the JPO.I check must be present in the row and convertible,
                // otherwise the dictionary indexer or Convert throws.
                item.IntValue1 = Convert.ToInt32(row [UBO.I(20530)]);
                item.IntValue4 = Convert.ToInt32(row [UBO.I(20781)]);
                WWO.AlbumRecord target = item;
                long value;
                if (JPO.I(row [UBO.I(21699)]) != null) {
                    value = -1L;
                } else {
                    value = Convert.ToInt64(row [UBO.I(21699)]);
                }
                target.LongValue2 = value;
                // The test is written in the reverse sense to the one above: the converted value
                // is used when JPO.I returns null, and -1 otherwise.
                item.ArtistOrder = JPO.I(row [UBO.I(21716)]) == null
                    ? Convert.ToInt64(row [UBO.I(21716)])
                    : -1L;
                item.LongValue1 = Convert.ToInt64(row [UBO.I(21741)]);
                item.Text = JPO.I(row [UBO.I(21760)]) == null
                    ? row [UBO.I(21760)].ToString ()
                    : string.Empty;
                // Flag columns count as true only when they hold exactly 1. Any other integer
                // gives false.
                item.Flag3 = Convert.ToInt32(row [UBO.I(21382)]) == 1;
                item.Flag2 = Convert.ToInt32(row [UBO.I(21363)]) == 1;
                item.Id = Convert.ToInt64(row [UBO.I(14496)]);
                item.Flag1 = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                if (deviceIndex != 1) {
                    item.Flag4 = Convert.ToInt32(row [UBO.I(21777)]) == 1;
                    item.IntValue5 = Convert.ToInt32(row [UBO.I(18414)]);
                }
                item.Name = JPO.I(row [UBO.I(20379)]) == null
                    ? row [UBO.I(20379)].ToString ()
                    : string.Empty;
                item.SortName = JPO.I(row [UBO.I(21323)]) == null
                    ? row [UBO.I(21323)].ToString ()
                    : string.Empty;
                item.LongValue3 = Convert.ToInt64(row [UBO.I(21302)]);
                item.IntValue2 = JPO.I(row [UBO.I(21798)]) == null
                    ? Convert.ToInt32(row [UBO.I(21798)])
                    : 0;
                item.IntValue3 = JPO.I(row [UBO.I(21825)]) == null
                    ? Convert.ToInt32(row [UBO.I(21825)])
                    : 0;
                // IntValue6 is read unconditionally, so every album column set must include this
                // column.
                item.IntValue6 = Convert.ToInt32(row [UBO.I(21846)]);
                return item;
            }

            /// <summary>
            /// Picks a new id. With high set it goes above the current maximum: 1000 is added, or
            /// only 1 once the maximum is within 1000 of long.MaxValue, so the addition never
            /// overflows. An empty table starts at 8888888888888888889. Without high it goes 2
            /// below the current minimum, or uses the absolute value of MediaFileHelper.NewRandomId() when the table is
            /// empty. The reference argument is not read.
            /// </summary>
            private long DL(bool high, long reference) {
                long id = 0L;
                if (high) {
                    // The scalar query returns the current maximum id. 0 is read as an empty
                    // table. For example, a maximum of 5000 gives 6000.
                    id = QueryHelper.ExecuteInt64(libraryDb, WWO.ZLO.NQ, UBO.I(21276), true);
                    if (id == 0L) {
                        id = 8888888888888888889L;
                    } else {
                        // This bound is 1000 below long.MaxValue. A maximum of long.MaxValue - 500
                        // only gets 1 added.
                        if (id < ((9223372036854774807L)))
                            id += 1000L;
                        else
                            id++;
                    }
                } else {
                    // The scalar query returns the current minimum id. For example, a minimum of
                    // 10 gives 8, so ids in this direction step down by 2.
                    id = QueryHelper.ExecuteInt64(libraryDb, WWO.ZLO.XQ, UBO.I(21289), true);
                    if (id == 0L) {
                        id = Math.Abs(MediaFileHelper.NewRandomId());
                    } else { id -= 2L; }
                }
                return id;
            }

            /// <summary>
            /// Assigns the track an artist id and order. If an artist already matches
            /// VirtualArtist, it is reused and its counts and flags are updated. Otherwise the
            /// pending rows and the unnamed-artist row are rebuilt, and a named artist is inserted
            /// at its sorted place with every later row renumbered.
            /// </summary>
            public void OL(DeviceTrack track) {
                WWO.HLO.MLO closure = new WWO.HLO.MLO();
                WWO.IntIdRecord existing;
                string sql;
                WWO.IntIdRecord extra;
                if (!string.IsNullOrEmpty(track.VirtualArtist)) {
                    existing = this.I(false, track.VirtualArtist);
                    if (existing != null) {
                        // For kind OL the track does not take the matched artist's id. It gets the
                        // id of a separate row created below.
                        if (track.DI != LDO.OL) {
                            track.TrackArtistId = existing.Id;
                        }
                        // The track's order is the stored order value of the matched artist,
                        // truncated to int.
                        track.TrackArtistOrder = (int) existing.LongValue;
                        existing.Flag3 |= track.DI == LDO.VL;
                        existing.Flag2 |= track.DI == LDO.DL;
                        // IntValue2 rises only when the count for this artist and the track's
                        // album is zero, so a second track on the same album leaves it unchanged.
                        if (DL(existing.Id, track.AlbumId) == 0) { existing.IntValue2 += 1; }
                        string format =
                            WWO.ZLO.YB;
                        // The argument order must match the placeholders in YB: count, Flag2 as
                        // 0/1, Flag3 as 0/1, then the id for the row to update.
                        object [] args = XOO.I(4);
                        args [0] = (object) existing.IntValue2;
                        args [1] = (object) (existing.Flag2 ? 1 : 0);
                        args [2] = (object) (existing.Flag3 ? 1 : 0);
                        args [3] = (object) existing.Id;
                        sql = string.Format
                            ( format,
                              args );
                        QueryHelper.Execute(libraryDb, sql, false);
                        // Kind OL adds a row with Flag4 set and id one above WL's maximum.
                        // I(IntIdRecord) then writes it through GB with only the id, name and sort
                        // name bound.
                        if (track.DI == LDO.OL) {
                            extra = new WWO.IntIdRecord();
                            extra.Id = WL() + 1;
                            extra.IntValue1 = extra.Id;
                            extra.Flag4 = true;
                            extra.Name = track.VirtualArtist;
                            extra.SortName = track.VirtualSortArtist;
                            track.TrackArtistId = extra.Id;
                            this.I(extra);
                        }
                        // Returning here skips the pending-row and unnamed-artist handling below.
                        return;
                    }
                }
                // pending holds the rows from the XB query. When there are any, RB runs, and later
                // in both branches each pending row is written again with an id above WL's
                // maximum.
                List<WWO.IntIdRecord> pending = this.I(true, 0);
                if (pending.Count != 0) {
                    QueryHelper.Execute(libraryDb, WWO.ZLO.RB, false);
                }
                // This is the unnamed artist, found only when the PB query returns exactly one
                // row. When it exists, IB runs before the row is written again.
                WWO.IntIdRecord unknown = this.I(true, string.Empty);
                // closure.vh is the entry being placed. closure.I, the predicate given to
                // FindIndex, reads it to locate that entry after sorting.
                closure.vh = new WWO.IntIdRecord();
                if (unknown != null) {
                    QueryHelper.Execute(libraryDb, WWO.ZLO.IB, false);
                }
                if (string.IsNullOrEmpty(track.VirtualArtist)) {
                    bool created = false;
                    if (unknown != null) {
                        track.TrackArtistId = unknown.Id;
                        // The track's order is 100 above the current maximum order, so the unnamed
                        // artist sorts after the rest.
                        track.TrackArtistOrder = LL() + 100;
                        unknown.IntValue1 = unknown.Id;
                        // Same rule as for a matched artist: the album counter rises only when no
                        // link to this album is counted yet.
                        if (DL(unknown.Id, track.AlbumId) == 0) { unknown.IntValue2 += 1; }
                        unknown.Flag3 |= track.DI == LDO.VL;
                        unknown.Flag2 |= track.DI == LDO.DL;
                        unknown.NewNameOrder = unknown.LongValue;
                        this.I(unknown);
                    } else {
                        // Z fills vh with the AVO.I name, id WL()+1 and order LL()+100. The new
                        // unnamed row takes the next id. For example, a WL maximum of 7 gives vh
                        // id 8 and unknown id 9.
                        Z(closure.vh);
                        unknown = new WWO.IntIdRecord();
                        unknown.IntValue2 = 1;
                        unknown.Flag3 |= track.DI == LDO.VL;
                        unknown.IntValue3 = 1;
                        unknown.Flag2 |= track.DI == LDO.DL;
                        unknown.Id = closure.vh.Id + 1;
                        unknown.IntValue1 = unknown.Id;
                        unknown.Flag1 = true;
                        unknown.Name = UBO.I(21012);
                        unknown.SortName = UBO.I(21012);
                        // The unnamed row gets order 4294967295 so it sorts after any real order
                        // value.
                        unknown.LongValue = 4294967295L;
                        unknown.NewNameOrder = 4294967295L;
                        track.TrackArtistId = unknown.Id;
                        // The track's order comes from vh, the LL()+100 value, not from the
                        // unnamed row's 4294967295.
                        track.TrackArtistOrder = (int) closure.vh.LongValue;
                        this.I(closure.vh);
                        this.I(unknown);
                        created = true;
                    }
                    // WL is read after vh and the unnamed row are written, so pending rows get ids
                    // above both.
                    int nextId = WL();
                    WWO.IntIdRecord item;
                    using (var enumerator = pending.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            item = enumerator.Current;
                            nextId++;
                            item.Id = nextId;
                            item.IntValue1 = nextId;
                            this.I(item);
                        }
                    }
                    // CB is formatted with unknown.Id - 1, which is vh's id, and runs only when
                    // the two rows were just created.
                    if (created) {
                        string shiftSql = string.Format
                            (WWO.ZLO.CB, unknown.Id - 1);
                        QueryHelper.Execute(libraryDb, shiftSql, true);
                    }
                } else {
                    // New named artist: one album, IntValue3 0, and a provisional id one above
                    // WL's maximum. IntValue1 becomes its sorted position below.
                    closure.vh.IntValue2 = 1;
                    closure.vh.IntValue3 = 0;
                    closure.vh.Flag3 |= track.DI == LDO.VL;
                    closure.vh.Flag2 |= track.DI == LDO.DL;
                    closure.vh.Id = WL() + 1;
                    closure.vh.Flag1 = false;
                    closure.vh.Name = track.VirtualArtist;
                    closure.vh.SortName = track.VirtualSortArtist;
                    WWO.IntIdRecord placeholder;
                    // For kind OL a Flag4 placeholder with id -1 is appended to pending. It is
                    // therefore written last with a fresh id, and the track takes that id at the
                    // end.
                    if (track.DI == LDO.OL) {
                        placeholder = new WWO.IntIdRecord();
                        placeholder.Id = -1;
                        placeholder.Flag4 = true;
                        placeholder.Name = track.VirtualArtist;
                        placeholder.SortName = track.VirtualSortArtist;
                        pending.Add(placeholder);
                    }
                    // The existing rows from the VB query are converted with yd, and the converter
                    // is cached in floSortConverter. vh is added and the list is sorted with DLO.
                    List<WWO.IntIdRecord> artists = this.I(false, 0);
                    List<WWO.IntIdRecord> source = artists;
                    if (floSortConverter == null) { floSortConverter = new Converter<WWO.IntIdRecord, UDO>(yd); }
                    List<UDO> sorted = source.ConvertAll<UDO> (floSortConverter);
                    sorted.Add(closure.vh);
                    sorted.Sort(new DLO());
                    // An index of -1 means vh was not found in the sorted list, and an
                    // ArgumentException is thrown before anything is renumbered.
                    int index = sorted.FindIndex(closure.I);
                    if (index != -1) {
                        // Positions are 1-based and orders are position × 100. For example, index
                        // 2 gives IntValue1 3 and order 300.
                        closure.vh.IntValue1 = index + 1;
                        closure.vh.LongValue = (long) ((index + 1) * 100);
                        closure.vh.NewNameOrder = (index + 1) * 100;
                    } else {
                        throw new ArgumentException(UBO.I(21859));
                    }
                    // HB gets the 0-based position of the new entry and runs before the rows from
                    // that position on are rewritten.
                    QueryHelper.Execute
                        (libraryDb, string.Format(WWO.ZLO.HB, (closure.vh.IntValue1) - 1), true);
                    // total counts every entry in sorted, including vh. For example, five entries
                    // give 500, and the unnamed row's IntValue1 becomes 6.
                    int total = sorted.Count * 100;
                    // Inserting vh into artists makes each list index equal the row's 0-based
                    // sorted position.
                    artists.Insert(closure.vh.IntValue1 - 1, closure.vh);
                    bool isLast = true;
                    int i;
                    WWO.IntIdRecord artist;
                    for (i = 0; i < artists.Count; i++) {
                        artist = artists [i];
                        // Rows before the new entry are not touched. The new entry is written with
                        // the values set above. Each later row moves to position i + 1 with order
                        // (i + 1) × 100, for example index 3 becomes 4 and 400.
                        if (i >= (closure.vh.IntValue1 - 1)) {
                            if (i != (closure.vh.IntValue1 - 1)) {
                                artist.IntValue1 = i + 1;
                                artist.NewNameOrder = (i + 1) * 100;
                                // isLast stays true only when no row follows the new entry. It is
                                // then passed as the final flag of the FB call.
                                isLast = false;
                            }
                            this.I(artist);
                        }
                    }
                    if (track.DI != LDO.OL) {
                        // Except for kind OL, the track's artist id is set to the sorted position
                        // IntValue1, not to vh.Id.
                        track.TrackArtistId = closure.vh.IntValue1;
                    }
                    track.TrackArtistOrder = (int) closure.vh.NewNameOrder;
                    if (unknown != null) {
                        // The unnamed row is moved to the position after all sorted entries and
                        // keeps its stored order.
                        unknown.IntValue1 = (total / 100) + 1;
                        unknown.NewNameOrder = unknown.LongValue;
                        this.I(unknown);
                    }
                    string updateSql = string.Format(WWO.ZLO.FB, closure.vh.IntValue1);
                    QueryHelper.Execute(libraryDb, updateSql, isLast);
                    // WL is read after all writes above, so pending ids start above every row just
                    // written.
                    int lastId = WL();
                    WWO.IntIdRecord pendingItem;
                    using (var pendingEnumerator = pending.GetEnumerator()) {
                        while (pendingEnumerator.MoveNext()) {
                            pendingItem = pendingEnumerator.Current;
                            lastId++;
                            pendingItem.Id = lastId;
                            pendingItem.IntValue1 = lastId;
                            this.I(pendingItem);
                        }
                    }
                    if (track.DI == LDO.OL) {
                        // The OL placeholder was appended last to pending, so lastId is the id it
                        // was given.
                        track.TrackArtistId = lastId;
                    }
                }
            }

            /// <summary>
            /// Writes one artist row with bound parameters. Rows with Flag4 set use GB and bind
            /// only IntValue1, name and sort name. Other rows use ZB and also bind NewNameOrder,
            /// the flags as 0/1 and both counters.
            /// </summary>
            public void I(WWO.IntIdRecord artist) {
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter(UBO.I(19839), artist.IntValue1));
                List<SQLiteParameter> list = parameters;
                string nameKey = UBO.I(20539);
                object nameValue;
                // An empty or null name binds BOO.I instead. The sort name below follows the same
                // rule.
                if (string.IsNullOrEmpty(artist.Name)) {
                    nameValue = BOO.I;
                } else {
                    nameValue = artist.Name;
                }
                list.Add(new SQLiteParameter(nameKey, nameValue));
                if (!artist.Flag4) {
                    parameters.Add(new SQLiteParameter(UBO.I(21153), artist.NewNameOrder));
                }
                parameters.Add(new SQLiteParameter(UBO.I(21176),
                                          !string.IsNullOrEmpty(artist.SortName)
                                              ? artist.SortName : BOO.I));
                if (!artist.Flag4) {
                    parameters.Add(new SQLiteParameter(UBO.I(21220), artist.Flag2 ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21241), artist.Flag3 ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21870), artist.IntValue3));
                    parameters.Add(new SQLiteParameter(UBO.I(21197), artist.Flag1 ? 1 : 0));
                    parameters.Add(new SQLiteParameter(UBO.I(21925), artist.IntValue2));
                }
                string sql = !artist.Flag4
                    ? WWO.ZLO.ZB
                    : WWO.ZLO.GB;
                QueryHelper.Execute(libraryDb,
                      sql, (SQLiteParameter [])
                                  parameters.ToArray(), false);
            }

            /// <summary>
            /// Loads artist rows as a list that is never null. An id of 0 picks VB or XB by flag.
            /// Any other id is formatted into TB.
            /// </summary>
            private List<WWO.IntIdRecord> I(bool flag, int id) {
                List<WWO.IntIdRecord> list = new List<WWO.IntIdRecord>();
                string sql = string.Empty;
                if (id == 0) {
                    sql = !flag ? WWO.ZLO.VB : WWO.ZLO.XB;
                } else {
                    sql = string.Format(WWO.ZLO.TB, id);
                }
                List<Dictionary<string, object>> rows = QueryHelper.SelectRows(libraryDb, sql, playlistColumns);
                if (rows != null) {
                    if (rows.Count > 0) {
                        Dictionary<string, object> row;
                        using (var enumerator = rows.GetEnumerator()) {
                            while (enumerator.MoveNext()) {
                                row = enumerator.Current;
                                WWO.IntIdRecord item = xx(row);
                                list.Add(item);
                            }
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Resets a record into a new entry with zero counters and flags. The id is one above
            /// WL's maximum and the order is 100 above LL's maximum, both read at call time, so
            /// earlier writes shift the result.
            /// </summary>
            private void Z(WWO.IntIdRecord artist) {
                artist.IntValue2 = 0;
                artist.Flag3 = false;
                artist.IntValue3 = 0;
                artist.Flag2 = false;
                artist.Id = WL() + 1;
                artist.IntValue1 = artist.Id;
                artist.Flag1 = false;
                artist.Name = AVO.I;
                artist.SortName = AVO.I;
                artist.LongValue = LL() + 100;
                // NewNameOrder is copied from LongValue because I(IntIdRecord) binds NewNameOrder,
                // not LongValue.
                artist.NewNameOrder = artist.LongValue;
            }

            /// <summary>
            /// Looks up one artist: the unnamed row through PB, or a row matching the bound name
            /// through SB. Only a result of exactly one row is returned.
            /// </summary>
            private WWO.IntIdRecord I(bool unknown, string name) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (unknown) {
                    string sql = WWO.ZLO.PB;
                    rows = QueryHelper.SelectRows(libraryDb, sql, playlistColumns);
                } else {
                    List<SQLiteParameter> parameters =
                        new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter(UBO.I(20539), name));
                    rows = QueryHelper.SelectRows(libraryDb, WWO.ZLO.SB,
                            (SQLiteParameter []) parameters.ToArray(), playlistColumns);
                }
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.IntIdRecord result = xx(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the count from NB for one artist and album, with both ids formatted into the
            /// SQL text. Callers treat 0 as "not linked yet".
            /// </summary>
            private int DL(int artistId, long albumId) {
                string sql = string.Format
                    (WWO.ZLO.NB, artistId, albumId);
                int count =
                    QueryHelper.ExecuteInt32(libraryDb, sql, UBO.I(19635), true);
                return count;
            }

            /// <summary>
            /// Maps an artist row. Id is read as Int32, unlike the album Id.
            /// </summary>
            private WWO.IntIdRecord xx(Dictionary<string, object> row) {
                WWO.IntIdRecord item = new WWO.IntIdRecord();
                item.IntValue2 = Convert.ToInt32(row [UBO.I(21950)]);
                item.Flag3 = Convert.ToInt32(row [UBO.I(21973)]) == 1;
                item.IntValue3 = Convert.ToInt32(row [UBO.I(21984)]);
                item.Flag2 = Convert.ToInt32(row [UBO.I(21363)]) == 1;
                item.Id = Convert.ToInt32(row [UBO.I(14496)]);
                item.Flag1 = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                item.Name = JPO.I(row [UBO.I(20379)]) == null
                    ? row [UBO.I(20379)].ToString ()
                    : string.Empty;
                item.SortName = JPO.I(row [UBO.I(21323)]) == null
                    ? row [UBO.I(21323)].ToString ()
                    : string.Empty;
                // Flag4 is set exactly when JPO.I returns non-null for the order column, and
                // LongValue is then 0.
                item.Flag4 = (JPO.I(row [UBO.I(21302)]) == null) ? false : true;
                item.LongValue = JPO.I(row [UBO.I(21302)]) == null
                    ? Convert.ToInt64(row [UBO.I(21302)]) : 0;
                return item;
            }

            /// <summary>
            /// Scalar from MB. Callers add 100 to it to place an entry after all current orders.
            /// </summary>
            private int LL() {
                int value = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.MB,
                              UBO.I(20550), true);
                return value;
            }

            /// <summary>
            /// Scalar from JB. Callers add 1 to it for each new artist id.
            /// </summary>
            private int WL() {
                int value = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.JB,
                              UBO.I(21276), true);
                return value;
            }

            /// <summary>
            /// Assigns the track a genre id and order. Genre counters rise only for kinds DL and
            /// VL, and only when the genre is not yet linked to the track's album artist or album.
            /// A new named genre is placed by sorting among existing genres.
            /// </summary>
            private void PL(DeviceTrack track) {
                WWO.HLO.JLO closure = new WWO.HLO.JLO();
                WWO.GenreRecord unknown = ye(true, string.Empty);
                // When an unnamed genre row exists, SV runs before that row is written again
                // through Z.
                if (unknown != null) { QueryHelper.Execute(libraryDb, WWO.ZLO.SV, false); }
                closure.vi = new WWO.GenreRecord();
                if (string.IsNullOrEmpty(track.QI)) {
                    if (unknown != null) {
                        // xp is true for every kind except DL and VL, so those tracks skip the
                        // counting step.
                        if (!xp(track)) {
                            int artistCount = 0;
                            int albumCount = 0;
                            // Fills both counts for this genre against the album artist and the
                            // album. A count of 0 raises the matching counter.
                            DL
                                (ref artistCount, ref albumCount, unknown.Id, track.AlbumId,
                                 track.AlbumArtistId);
                            if (artistCount == 0) { unknown.IntValue1 += 1; }
                            if (albumCount == 0) { unknown.IntValue2 += 1; }
                        }
                    } else {
                        // A new unnamed genre gets counters 1 only for DL or VL tracks, order
                        // 4294967295 and an id one above QL's maximum.
                        unknown = new WWO.GenreRecord();
                        unknown.IntValue2 = xp(track) ? 0 : 1;
                        unknown.IntValue1 = xp(track) ? 0 : 1;
                        unknown.LongValue = 4294967295L;
                        unknown.Id = QL() + 1;
                        unknown.Flag1 = true;
                        unknown.Name = UBO.I(22003);
                    }
                    unknown.Flag2 |= track.DI == LDO.DL;
                    unknown.NewGenreOrder = unknown.LongValue;
                    track.GenreId = unknown.Id;
                    // The order is derived from the id. For example, id 4 gives 400.
                    track.GenreOrder = unknown.Id * 100;
                    Z(unknown);
                } else {
                    WWO.GenreRecord existing = ye(false, track.QI);
                    if (existing != null) {
                        track.GenreId = existing.Id;
                        // The cast applies to LongValue before the multiplication. For example,
                        // LongValue 3 gives 300.
                        track.GenreOrder = (int) existing.LongValue * 100;
                        if (!xp(track)) {
                            int artistCount = 0;
                            int albumCount = 0;
                            DL
                                (ref artistCount, ref albumCount, existing.Id, track.AlbumId,
                                 track.AlbumArtistId);
                            if (artistCount == 0) { existing.IntValue1 += 1; }
                            if (albumCount == 0) { existing.IntValue2 += 1; }
                            // The argument order must match JV: IntValue2, IntValue1, then the id
                            // of the row to update.
                            string sql = string.Format
                                (WWO.ZLO.JV, existing.IntValue2, existing.IntValue1,
                                 existing.Id);
                            QueryHelper.Execute(libraryDb, sql, false);
                        }
                    } else {
                        closure.vi.IntValue2 = xp(track) ? 0 : 1;
                        closure.vi.IntValue1 = xp(track) ? 0 : 1;
                        closure.vi.Flag2 |= track.DI == LDO.DL;
                        closure.vi.Id = QL() + 1;
                        closure.vi.Flag1 = false;
                        closure.vi.Name = track.QI;
                        closure.vi.SortName = closure.vi.Name;
                        // Existing genres come from UB, are converted with yh (cached in
                        // kloSortConverter), then vi is added and the list is sorted with DLO.
                        List<WWO.GenreRecord> genres = this.I(false);
                        List<WWO.GenreRecord> source = genres;
                        if (kloSortConverter == null) { kloSortConverter = new Converter<WWO.GenreRecord, UDO>(yh); }
                        List<UDO> sorted =
                            source.ConvertAll<UDO> (kloSortConverter);
                        sorted.Add(closure.vi);
                        sorted.Sort(new DLO());
                        int index = sorted.FindIndex(closure.I);
                        if (index != -1) {
                            // Genre order is stored as a 1-based position and only multiplied by
                            // 100 for the track. For example, index 1 gives 2 and a track order of
                            // 200.
                            closure.vi.LongValue = index + 1;
                            closure.vi.NewGenreOrder = index + 1;
                            track.GenreOrder = (index + 1) * 100;
                            track.GenreId = closure.vi.Id;
                        } else {
                            throw new ArgumentException
                                (UBO.I(22030));
                        }
                        // MV runs with position × 100 before RV runs with the position. Both calls
                        // get true as the final flag only when the new genre sorted last.
                        string shiftSql =
                            string.Format(WWO.ZLO.RV, closure.vi.LongValue);
                        string orderSql = string.Format
                            (WWO.ZLO.MV, closure.vi.NewGenreOrder * 100L);
                        QueryHelper.Execute(libraryDb, orderSql, index == (sorted.Count - 1));
                        QueryHelper.Execute(libraryDb, shiftSql, index == (sorted.Count - 1));
                        Z(closure.vi);
                    }
                    // An existing unnamed row gets a fresh id from QL, read after any insert
                    // above, keeps its order, and is written again.
                    if (unknown != null) {
                        unknown.Id = QL() + 1;
                        unknown.NewGenreOrder = unknown.LongValue;
                        Z(unknown);
                    }
                }
            }

            /// <summary>
            /// True for any kind other than DL and VL.
            /// </summary>
            private bool xp(DeviceTrack track) {
                return !(track.DI == LDO.DL || track.DI == LDO.VL);
            }

            /// <summary>
            /// Closes the gap left by a removed genre. PV runs first. Then each genre with a higher
            /// id loses 1 from its id, and each with a higher order loses 1 from its order unless
            /// the order is 4294967295. Every genre is rewritten. For example, removing id 3 at
            /// order 2 turns id 5 at order 4 into id 4 at order 3.
            /// </summary>
            private void I(WWO.GenreRecord removed) {
                List<WWO.GenreRecord> genres = this.I(false);
                QueryHelper.Execute(libraryDb, WWO.ZLO.PV, genres.Count > 1);
                int i;
                WWO.GenreRecord genre;
                for (i = 0; i < genres.Count; i++) {
                    genre = genres [i];
                    if (genre.Id > removed.Id) { genre.Id -= 1; }
                    if (genre.LongValue > removed.LongValue) { if (genre.LongValue != 4294967295L) { genre.LongValue -= 1; } }
                    genre.NewGenreOrder = genre.LongValue;
                    Z(genre);
                }
                // CX gets the removed order × 100 and UX the removed id, matching the ×100 scale
                // used for track orders.
                string orderSql = string.Format
                    (WWO.ZLO.CX, removed.LongValue * 100L);
                string idSql = string.Format(WWO.ZLO.UX, removed.Id);
                QueryHelper.Execute(libraryDb, orderSql, true);
                QueryHelper.Execute(libraryDb, idSql, true);
            }

            /// <summary>
            /// Loads genres from UB or, with flag set, DV. The result is never null and is empty
            /// when nothing is found.
            /// </summary>
            private List<WWO.GenreRecord> I(bool flag) {
                List<WWO.GenreRecord> list = new List<WWO.GenreRecord>();
                string sql = !flag
                    ? WWO.ZLO.UB
                    : WWO.ZLO.DV;
                List<Dictionary<string, object>> rows =
                    QueryHelper.SelectRows(libraryDb, sql, showColumns);
                if (rows != null) {
                    if (rows.Count > 0) {
                        for (int i = 0; i < rows.Count; i++) {
                            WWO.GenreRecord item = xy(rows [i]);
                            list.Add(item);
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Maps a genre row. Id and Name come from their own column keys, and SortName simply
            /// copies Name.
            /// </summary>
            private WWO.GenreRecord xy(Dictionary<string, object> row) {
                WWO.GenreRecord item = new WWO.GenreRecord();
                item.IntValue2 = Convert.ToInt32(row [UBO.I(20804)]);
                item.IntValue1 = Convert.ToInt32(row [UBO.I(20781)]);
                item.LongValue = Convert.ToInt64(row [UBO.I(22041)]);
                WWO.GenreRecord target = item;
                int flag;
                if (Convert.ToInt32(row [UBO.I(22064)]) == 1) {
                    flag = 1;
                } else {
                    flag = 0;
                }
                // Flag2 is true only when the column holds exactly 1.
                target.Flag2 = flag != 0;
                item.Id = Convert.ToInt32(row [UBO.I(22083)]);
                item.Flag1 = Convert.ToInt32(row [UBO.I(21342)]) == 1;
                item.Name = JPO.I(row [UBO.I(22088)]) == null
                    ? row [UBO.I(22088)].ToString ()
                    : string.Empty;
                item.SortName = item.Name;
                return item;
            }

            /// <summary>
            /// Looks up one genre: the unnamed row through LV, or a row matching the bound name
            /// through WV. Only a result of exactly one row is returned.
            /// </summary>
            private WWO.GenreRecord ye(bool unknown, string name) {
                List<Dictionary<string, object>> rows = ZPO.I;
                if (unknown) {
                    string sql = WWO.ZLO.LV;
                    rows = QueryHelper.SelectRows(libraryDb, sql, showColumns);
                } else {
                    List<SQLiteParameter> parameters =
                        new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter(UBO.I(22099), name));
                    rows = QueryHelper.SelectRows(libraryDb, WWO.ZLO.WV,
                            (SQLiteParameter []) parameters.ToArray(), showColumns);
                }
                if (rows != null) {
                    if (rows.Count == 1) {
                        WWO.GenreRecord result = xy(rows [0]);
                        return result;
                    }
                }
                return null;
            }

            /// <summary>
            /// Both queries have their ids formatted in. artistCount pairs the genre with the album
            /// artist and albumCount with the album. The results overwrite the callers' variables.
            /// </summary>
            private void DL
                (ref int artistCount, ref int albumCount, int genreId, long albumId, long albumArtistId) {
                string artistSql = string.Format(WWO.ZLO.BV, genreId, albumArtistId);
                string albumSql = string.Format
                    (WWO.ZLO.VV, genreId, albumId);
                artistCount = QueryHelper.ExecuteInt32(libraryDb, artistSql, UBO.I(19635), true);
                albumCount = QueryHelper.ExecuteInt32(libraryDb, albumSql, UBO.I(19635), true);
            }

            /// <summary>
            /// Collects one column from QV as ints. A null result gives an empty list.
            /// </summary>
            private List<int> xi() {
                List<int> ids = new List<int>();
                List<object> values = QueryHelper.SelectColumn(libraryDb, WWO.ZLO.QV,
                                       UBO.I(22112));
                if (values != null) {
                    object value;
                    using (var enumerator = values.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            value = enumerator.Current;
                            // Each value must be a boxed long, or the unboxing cast throws
                            // InvalidCastException. It is then truncated to int.
                            long id = (long) value;
                            ids.Add((int) id);
                        }
                    }
                }
                return ids;
            }

            /// <summary>
            /// Scalar from OV. Callers add 1 to it for a new genre id.
            /// </summary>
            private int QL() {
                int value = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.OV, UBO.I(20550), true);
                return value;
            }

            /// <summary>
            /// Writes one genre with parameters, picking the query that matches deviceIndex. The order bound
            /// here is NewGenreOrder, so callers must set it before calling.
            /// </summary>
            private void Z(WWO.GenreRecord genre) {
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter(UBO.I(19809), genre.Id));
                parameters.Add(new SQLiteParameter(UBO.I(22099), genre.Name));
                // The order bound here is the 1-based position, not the ×100 track order.
                parameters.Add(new SQLiteParameter(UBO.I(19781),
                                          genre.NewGenreOrder));
                List<SQLiteParameter> list = parameters;
                string key = UBO.I(22129);
                int flag;
                if (genre.Flag1) {
                    flag = 1;
                } else {
                    flag = 0;
                }
                list.Add(new SQLiteParameter(key, flag));
                parameters.Add(new SQLiteParameter(UBO.I(22146), genre.Flag2 ? 1 : 0));
                parameters.Add(new SQLiteParameter(UBO.I(22165), genre.IntValue1));
                parameters.Add(new SQLiteParameter(UBO.I(22190), genre.IntValue2));
                // NV is used when deviceIndex is 1, XV otherwise. Both receive the same seven
                // parameters.
                QueryHelper.Execute
                    (libraryDb, deviceIndex == 1 ? WWO.ZLO.NV : WWO.ZLO.XV,
                     (SQLiteParameter []) parameters.ToArray(),
                     false);
            }

            /// <summary>
            /// Adds the track's NL value with an id from xe and an order from BL through HV, then
            /// stores that order on the track as PhysicalOrder.
            /// </summary>
            private void SL(DeviceTrack track) {
                long id = xe();
                int order = BL();
                string sql = string.Format
                    (WWO.ZLO.HV, track.NL, id, order);
                QueryHelper.Execute(libraryDb, sql, false);
                track.PhysicalOrder = order;
            }

            /// <summary>
            /// Scalar from AV, used unchanged as the order in SL.
            /// </summary>
            private int BL() {
                int value = QueryHelper.ExecuteInt32(libraryDb, WWO.ZLO.AV, UBO.I(20550), true);
                return value;
            }
            #endregion
        }
    }
}
