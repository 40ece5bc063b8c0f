/*
 * Creates, lists, edits and deletes playlists stored either as SQLite rows or as XML plist files
 * named from the playlist id in upper-case hex, and removes the library rows tied to a deleted
 * track. Each playlist edit first resolves the playlist through wv and branches on its IL flag. It
 * then changes either the database or the plist, which ww reads and I(id, plist) writes back, and
 * queues a WWO.Operation holding the callback; early exits call callback.MW() instead. File
 * changes record the id in itemIds. Album and artist rows are deleted when their queried track
 * count is zero; otherwise their flag columns are rewritten.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using ERX = ZALRELIN.Serialization.NSArray;
using FRX = ZALRELIN.Serialization.NSDictionary;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Xml;

namespace A {
	internal partial class WWO : PDO, ZUV, IDisposable {
		private partial class HLO {
			/// <summary>
			/// Creates a playlist: with deviceIndex equal to 1 as rows in the database, otherwise as an XML
			/// plist file named from the id in upper-case hex.
			/// </summary>
			public FDO I(long id, string name, HFV callback) {
				// Both branches return this same object, so the fields set here (IsHls false,
				// MediaKind -1, NL 0, WL now) are what the caller sees whichever store is written.
				FDO playlist = new FDO(id, name, string.Empty, DateTime.Now, false, false, 0, false, false);
				playlist.IsHls = false;
				playlist.MediaKind = -1;
				playlist.WL = DateTime.Now;
				playlist.NL = 0L;
				// Only deviceIndex 1 creates the playlist as database rows; any other value writes
				// a plist file instead.
				if (this.deviceIndex == 1) {
					SQLiteParameter[] parameters = HPO.I(7);
					parameters[0] = new SQLiteParameter(UBO.I(19839), playlist.I);
					// ABO.OL converts the two DateTime fields before they are bound; the other
					// parameters are bound as they stand.
					parameters[1] = new SQLiteParameter(UBO.I(19848), ABO.OL(playlist.LL));
					parameters[2] = new SQLiteParameter(UBO.I(19871), ABO.OL(playlist.WL));
					parameters[3] = new SQLiteParameter(UBO.I(19622), name);
					parameters[4] = new SQLiteParameter(UBO.I(19898), playlist.OL);
					parameters[5] = new SQLiteParameter(UBO.I(19917), playlist.IsHls);
					parameters[6] = new SQLiteParameter(UBO.I(19936), playlist.NL);
					// The libraryDb insert runs before the extraDb command, and both run before
					// the operation is queued, so the callback is only queued after both writes.
					QueryHelper.Execute(this.libraryDb, WWO.ZLO.ON, parameters, false);
					string cmd = string.Format(WWO.ZLO.PN, playlist.I);
					QueryHelper.Execute(this.extraDb, cmd, false);
					this.updates.Add(new WWO.Operation(callback));
					return playlist;
				}
				// The six UBO.I strings are joined in this order into one XML text, which is
				// parsed and turned into the plist dictionary that the keys below are added to.
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(UBO.I(19955));
				stringBuilder.Append(UBO.I(20034));
				stringBuilder.Append(UBO.I(20242));
				stringBuilder.Append(UBO.I(20287));
				stringBuilder.Append(UBO.I(20302));
				stringBuilder.Append(UBO.I(20319));
				XmlDocument template = new XmlDocument();
				template.XmlResolver = MPO.I;
				template.LoadXml(stringBuilder.ToString());
				FRX plist = new VMX(template.OuterXml).g_.ContentDict;
				plist.Add(UBO.I(20338), 0);
				// The indexer sets the name whether or not the parsed template already has that
				// key, while the Add calls around it need their keys to be absent.
				plist[UBO.I(20379)] = name;
				plist.Add(UBO.I(20388), id);
				List<FDO> filePlaylists = this.xm();
				// NameOrder is one more than the largest among the existing file playlists: orders
				// 3 and 7 give 8, and no file playlists give 1.
				int maxNameOrder = 0;
				using (List<FDO>.Enumerator enumerator = filePlaylists.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						FDO existing = enumerator.Current;
						if (existing.NameOrder > maxNameOrder) {
							maxNameOrder = existing.NameOrder;
						}
					}
				}
				plist.Add(UBO.I(20429), maxNameOrder + 1);
				playlist.NameOrder = maxNameOrder + 1;
				ERX items = new ERX();
				// A new plist starts with an empty items array, so the file branches of the track
				// methods find the key present.
				plist.Add(UBO.I(20450), items);
				plist.Add(UBO.I(20487), 0);
				// The plist as XML text (FRX.I() of the files gave it as an XmlDocument).
				byte[] bytes = new CRX(plist).ToBytes(DMX.Xml);
				// The file name comes from the id in upper-case hex: id 3054 gives BEE, which is
				// then placed in the UBO.I(17720) format.
				string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
				string path = Path.Combine(this.databaseDirectory, LVO.I(fileName, UBO.I(17745)));
				this.itemIds.Add(playlist.I);
				// device.DL supplies the stream the serialized plist is written to; the id was
				// added to itemIds just before.
				using (Stream stream = this.device.DL(path)) {
					stream.Write(bytes, 0, (int)OVO.I(bytes));
				}
				this.updates.Add(new WWO.Operation(callback));
				return playlist;
			}

			public List<FDO> xd() {
				List<FDO> playlists = new List<FDO>();
				playlists.AddRange(this.yj(false));
				List<FDO> filePlaylists = this.xm();
				foreach (FDO filePlaylist in filePlaylists) {
					FDO item = filePlaylist;
					// The copy into item gives the lambda its own variable for each pass of the
					// loop.
					FDO existing = playlists.Find((FDO p) => p.I == item.I);
					if (existing == null) {
						playlists.Add(item);
					}
				}
				return playlists;
			}

			/// <summary>
			/// Looks the id up in the database first and falls back to the plist file in
			/// databaseDirectory. Both the missing-file case and any exception are logged through
			/// JKN.I and give EPO.I rather than null.
			/// </summary>
			public FDO wv(long id) {
				FDO result;
				try {
					string cmd = string.Format(WWO.ZLO.KL, id);
					List<Dictionary<string, object>> rows = xo(cmd);
					if (rows != null) {
						// Only exactly one row counts as a database hit; zero or several rows fall
						// through to the file lookup.
						if (rows.Count == 1) {
							// This return leaves the try block directly, bypassing result.
							return this.yb(rows[0]);
						}
					}
					string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
					string path = Path.Combine(this.databaseDirectory, LVO.I(fileName, UBO.I(17745)));
					if (this.device.SL(path)) {
						FileInfo fileInfo = new FileInfo(path);
						result = this.I(fileInfo);
					} else {
						JKN.I(YPO.I(UBO.I(20502), id, UBO.I(20517)), MKN.VL);
						result = EPO.I;
					}
				} catch (Exception ex) {
					JKN.I(ex.Message, MKN.VL);
					result = EPO.I;
				}
				return result;
			}

			/// <summary>
			/// Returns the playlist's track ids, in playlist order, that also pass the media-kind
			/// clause built from mediaType. Each id is checked with its own count query and kept
			/// when the count is nonzero.
			/// </summary>
			public List<long> I(long id, LDO mediaType) {
				FDO playlist = this.wv(id);
				List<long> trackIds = new List<long>();
				string filter = this.GetMediaKindClause(mediaType, string.Empty, WWO.ZLO.WW, WWO.ZLO.QW);
				if (playlist.IL) {
					string cmd = string.Format(WWO.ZLO.LW, id);
					// wt is HLO's own column query (QueryObjects: SelectColumn, its failure logged).
					List<object> itemIds = this.QueryObjects(this.libraryDb, cmd, UBO.I(14496));
					foreach (object value in itemIds) {
						long itemId = Convert.ToInt64(value);
						// The filter from GetMediaKindClause is joined onto each per-item query,
						// so the same media-kind condition applies to every item.
						string cmd2 = LVO.I(string.Format(WWO.ZLO.BW, itemId), filter);
						int count = this.QueryInt(this.libraryDb, cmd2, UBO.I(20530));
						if (count != 0) {
							trackIds.Add(itemId);
						}
					}
				} else {
					string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
					// This path is built from resourceDirectory and createBookmarkTableSql, while the other file operations build
					// theirs from databaseDirectory.
					string path = Path.Combine(this.resourceDirectory, MVO.I(this.createBookmarkTableSql, fileName, UBO.I(17745)));
					FileInfo info = new FileInfo(path);
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = MPO.I;
					xmlDocument.Load(info.FullName);
					FRX plist = new VMX(xmlDocument.OuterXml).g_.ContentDict;
					// A missing items key or an empty items array leaves trackIds empty.
					if (plist.ContainsKey(UBO.I(20450))) {
						if (GPO.I(plist[UBO.I(20450)]).Count > 0) {
							ERX items = GPO.I(plist[UBO.I(20450)]);
							for (int i = 0; i < items.Count; i++) {
								long itemId = Convert.ToInt64(items[i]);
								string cmd3 = LVO.I(string.Format(WWO.ZLO.BW, itemId), filter);
								int count = this.QueryInt(this.libraryDb, cmd3, UBO.I(20530));
								if (count != 0) {
									trackIds.Add(itemId);
								}
							}
						}
					}
				}
				return trackIds;
			}

			/// <summary>
			/// Runs the TV query as one Int64 scalar. Z(DeviceTrack) compares this value with the
			/// playlist ids it collects.
			/// </summary>
			private long xe() {
				long result = QueryHelper.ExecuteInt64(this.libraryDb, WWO.ZLO.TV, UBO.I(14496), false);
				return result;
			}

			/// <summary>
			/// Deletes a playlist and reports through inDatabase which store held it. A null or VL
			/// playlist calls callback.MW() and returns false before any change. VUV.Z runs before
			/// the storage is touched.
			/// </summary>
			public bool I(long id, YCV library, HFV callback, ref bool inDatabase) {
				FDO playlist = this.wv(id);
				if (playlist == null || playlist.VL) {
					callback.MW();
					return false;
				}
				VUV.Z(library, id);
				bool deleted = true;
				if (playlist.IL) {
					string cmd = string.Format(WWO.ZLO.XN, id);
					string cmd2 = string.Format(WWO.ZLO.NN, id);
					string cmd3 = string.Format(WWO.ZLO.IN, id);
					// The three delete commands run in this order: two on libraryDb, then one on
					// extraDb.
					QueryHelper.Execute(this.libraryDb, cmd, true);
					QueryHelper.Execute(this.libraryDb, cmd2, false);
					QueryHelper.Execute(this.extraDb, cmd3, true);
					inDatabase = true;
				} else {
					inDatabase = false;
					string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
					string path = Path.Combine(this.databaseDirectory, LVO.I(fileName, UBO.I(17745)));
                        // When the file is absent under databaseDirectory, the result comes from device.PL on the resourceDirectory
                        // path, and the id is not recorded as modified.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                            this.itemIds.Add(id);
                        }
                        else
                            deleted = this.device.PL(Path.Combine(this.resourceDirectory, MVO.I(this.createBookmarkTableSql, fileName, UBO.I(17745))));
				}
				// Items is used here and in the other edit methods, whereas I(long, string, HFV)
				// adds to updates.
				this.Items.Add(new WWO.Operation(callback));
				return deleted;
			}

			/// <summary>
			/// Renames a playlist. It passes through the same guard as deletion, then updates the
			/// name column by parameter or rewrites the plist's name key.
			/// </summary>
			public bool I(long id, YCV library, string name, HFV callback, ref bool inDatabase) {
				FDO playlist = this.wv(id);
				if (playlist == null || playlist.VL) {
					callback.MW();
					return false;
				}
				VUV.I(library, id, name);
				if (playlist.IL) {
					SQLiteParameter[] parameters = HPO.I(2);
					parameters[0] = new SQLiteParameter(UBO.I(20539), name);
					parameters[1] = new SQLiteParameter(UBO.I(19809), id);
					QueryHelper.Execute(this.libraryDb, WWO.ZLO.MN, parameters, false);
					inDatabase = true;
				} else {
					// ww throws ArgumentException when the file does not exist under
					// databaseDirectory, so this branch only goes on when the file is there.
					FRX plist = this.ww(id);
					if (plist == null) {
						callback.MW();
						return false;
					}
					if (plist.ContainsKey(UBO.I(20379))) {
						plist[UBO.I(20379)] = name;
					} else {
						plist[UBO.I(20379)] = name;
					}
					// The edited plist is written back in full, replacing the previous file.
					this.I(id, plist);
					inDatabase = false;
				}
				this.Items.Add(new WWO.Operation(callback));
				return true;
			}

			/// <summary>
			/// Appends trackId to the end of the playlist. In the database the new row takes the ZV
			/// result plus one, so a last position of 4 puts the track at 5. In a plist it is added
			/// to the items array, which is created when missing.
			/// </summary>
			public bool I(long id, YCV library, long trackId, HFV callback, ref bool inDatabase) {
				FDO playlist = this.wv(id);
				if (playlist == null || playlist.VL) {
					callback.MW();
					return false;
				}
				VUV.I(library, id, trackId);
				if (playlist.IL) {
					string cmd = string.Format(WWO.ZLO.ZV, id);
					int lastPosition = QueryHelper.ExecuteInt32(this.libraryDb, cmd, UBO.I(20550), true);
					string cmd2 = string.Format(WWO.ZLO.HV, new object[]
					{
						trackId,
						id,
						lastPosition + 1
					});
					QueryHelper.Execute(this.libraryDb, cmd2, false);
					inDatabase = true;
				} else {
					FRX plist = this.ww(id);
					if (plist == null) {
						callback.MW();
						return false;
					}
					if (plist.ContainsKey(UBO.I(20450))) {
						ERX items = GPO.I(plist[UBO.I(20450)]);
						// The file branch does not check for an existing entry, so adding a track
						// twice lists it twice.
						items.Add(trackId);
					} else {
						ERX items = new ERX();
						items.Add(trackId);
						plist.Add(UBO.I(20450), items);
					}
					this.I(id, plist);
					inDatabase = false;
				}
				this.Items.Add(new WWO.Operation(callback));
				return true;
			}

			/// <summary>
			/// Removes trackId from the playlist. In the database branch the return value is true
			/// even when no row matched. In the file branch it is false when the items array lacks
			/// the track.
			/// </summary>
			public bool Z(long id, YCV library, long trackId, HFV callback, ref bool inDatabase) {
				FDO playlist = this.wv(id);
				if (playlist == null || playlist.VL) {
					callback.MW();
					return false;
				}
				VUV.Z(library, id, trackId);
				if (playlist.IL) {
					string cmd = string.Format(WWO.ZLO.WS, trackId, id);
					// The track's position is read before the RN delete, because once the row is
					// gone it can no longer be queried.
					string s = Convert.ToString(this.libraryDb.ExecuteScalar(cmd));
					string cmd2 = string.Format(WWO.ZLO.RN, id, trackId);
					QueryHelper.Execute(this.libraryDb, cmd2, true);
					// QS only runs when a position was read; an empty or null scalar skips it.
					if (!string.IsNullOrEmpty(s)) {
						int removedPosition = Convert.ToInt32(s);
						string cmd3 = string.Format(WWO.ZLO.QS, id, removedPosition);
						QueryHelper.Execute(this.libraryDb, cmd3, true);
					}
					inDatabase = true;
					this.Items.Add(new WWO.Operation(callback));
					return true;
				}
				FRX plist = this.ww(id);
				if (plist == null) {
					callback.MW();
					return false;
				}
				inDatabase = false;
				if (plist.ContainsKey(UBO.I(20450))) {
					ERX items = GPO.I(plist[UBO.I(20450)]);
					// The Contains check keeps a missing track from rewriting the file; that case
					// goes on to callback.MW() and returns false.
					if (items.Contains(trackId)) {
						items.Remove(trackId);
						this.I(id, plist);
						this.Items.Add(new WWO.Operation(callback));
						return true;
					}
				}
				callback.MW();
				return false;
			}

			/// <summary>
			/// Reads the plist file for id from databaseDirectory into memory, decodes it as UTF-8
			/// and parses it into a dictionary. A missing file throws ArgumentException with the
			/// path as its message.
			/// </summary>
			private FRX ww(long id) {
				string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
				string path = Path.Combine(this.databaseDirectory, LVO.I(fileName, UBO.I(17745)));
				byte[] data = BVO.I;
				if (this.device.SL(path)) {
					using (Stream stream = this.device.Z(path, CUV.Z)) {
						data = new byte[stream.Length];
						stream.Read(data, 0, (int)OVO.I(data));
					}
				} else {
					throw new ArgumentException(path);
				}
				string content = Encoding.UTF8.GetString(data);
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = MPO.I;
				xmlDocument.LoadXml(content);
				FRX result = new VMX(xmlDocument.OuterXml).g_.ContentDict;
				return result;
			}

			/// <summary>
			/// Serializes plist as XML and overwrites the playlist's file. The id is added to
			/// itemIds only if it is not already there.
			/// </summary>
			private void I(long id, FRX plist) {
				if (!this.itemIds.Contains(id)) {
					this.itemIds.Add(id);
				}
				// The plist as XML text (FRX.I() of the files gave it as an XmlDocument).
				byte[] bytes = new CRX(plist).ToBytes(DMX.Xml);
				string fileName = string.Format(UBO.I(17720), Convert.ToString(id, 16).ToUpper());
				string path = Path.Combine(this.databaseDirectory, LVO.I(fileName, UBO.I(17745)));
				using (Stream stream = this.device.DL(path)) {
					stream.Write(bytes, 0, (int)OVO.I(bytes));
				}
			}

			/// <summary>
			/// Removes a track's rows from libraryDb, dynamicDb and extraDb using commands
			/// formatted with track.NL. It then runs AX or JX when the RX or MX counts for the
			/// track's title order or series name order come back zero.
			/// </summary>
			private void I(DeviceTrack track) {
				string cmd = string.Format(WWO.ZLO.RP, track.NL);
				string cmd2 = string.Format(WWO.ZLO.MP, track.NL);
				string cmd3 = string.Format(WWO.ZLO.JP, track.NL);
				string cmd4 = string.Format(WWO.ZLO.AP, track.NL);
				string cmd5 = string.Format(WWO.ZLO.HP, track.NL);
				string cmd6 = string.Format(WWO.ZLO.ZP, track.NL);
				string cmd7 = string.Format(WWO.ZLO.GP, track.NL);
				string cmd8 = string.Format(WWO.ZLO.YP, track.NL);
				string cmd9 = string.Empty;
				// The file-size command is chosen by MediaKind before anything runs, so an
				// unlisted kind throws ArgumentException before any row is deleted.
				if (track.MediaKind == WUV.BL) {
					cmd9 = string.Format(WWO.ZLO.EP, track.FileSize);
				} else if (track.MediaKind == WUV.VL || track.MediaKind == WUV.DL) {
					cmd9 = string.Format(WWO.ZLO.UP, track.FileSize);
				} else if (track.MediaKind == WUV.PL || track.MediaKind == WUV.WL) {
					cmd9 = string.Format(WWO.ZLO.FP, track.FileSize);
				} else
				{
					if (track.MediaKind != WUV.Z && track.MediaKind != WUV.LL && track.MediaKind != WUV.OL && track.MediaKind != WUV.QL)
					{
						throw new ArgumentException(UBO.I(20567));
					}
					cmd9 = string.Format(WWO.ZLO.CP, track.FileSize);
				}
				// The file-size command runs first, and cmd6 runs before cmd5; a change to this
				// order changes which rows the later commands can still see.
				QueryHelper.Execute(this.libraryDb, cmd9, false);
				QueryHelper.Execute(this.libraryDb, cmd, false);
				QueryHelper.Execute(this.libraryDb, cmd2, true);
				QueryHelper.Execute(this.libraryDb, cmd3, true);
				QueryHelper.Execute(this.libraryDb, cmd4, true);
				QueryHelper.Execute(this.libraryDb, cmd6, true);
				QueryHelper.Execute(this.libraryDb, cmd5, true);
				QueryHelper.Execute(this.dynamicDb, cmd7, false);
				QueryHelper.Execute(this.extraDb, cmd8, true);

				string cmd10 = string.Format(WWO.ZLO.RX, track.TitleOrder);
				int existedTitle = QueryHelper.ExecuteInt32(this.libraryDb, cmd10, string.Empty, true);
				if (existedTitle == 0)
				{
					string cmd11 = string.Format(WWO.ZLO.AX, track.TitleOrder);
					QueryHelper.Execute(this.libraryDb, cmd11, true);
				}
				// The series name check only runs when SeriesNameOrder is 100 or more; lower
				// values skip it.
				if (track.SeriesNameOrder >= 100)
				{
					int existedSeriesName = QueryHelper.ExecuteInt32(this.libraryDb, string.Format(WWO.ZLO.MX, track.SeriesNameOrder), string.Empty, true);
					if (existedSeriesName == 0)
					{
						QueryHelper.Execute(this.libraryDb, string.Format(WWO.ZLO.JX, track.SeriesNameOrder), true);
					}
				}
			}

			/// <summary>
			/// Deletes a track from every playlist that holds it and passes each old position to
			/// QS. It then issues BS for the position the track held in the playlist whose id
			/// matches xe().
			/// </summary>
			private void Z(DeviceTrack track) {
				List<long> ids = new List<long>();
				List<int> positions = new List<int>();
				string cmd = string.Format(WWO.ZLO.LS, track.NL);
				List<Dictionary<string, object>> rows = QueryHelper.SelectRows(this.libraryDb, cmd, new string[]
				{
					UBO.I(20628),
					UBO.I(20655)
				});
				if (rows != null) {
					if (rows.Count > 0) {
						foreach (Dictionary<string, object> row in rows) {
							ids.Add(Convert.ToInt64(row[UBO.I(20628)]));
							// Rows for which JPO.I returns non-null get position -1, which the
							// loops below skip, so ids and positions stay the same length.
							if (JPO.I(row[UBO.I(20655)]) == null) {
								positions.Add(Convert.ToInt32(row[UBO.I(20655)]));
							} else {
								positions.Add(-1);
							}
						}
					}
				}
				// xe() is read before the TP delete, so its value reflects the state before the
				// track is removed.
				long currentId = this.xe();
				string cmd2 = string.Format(WWO.ZLO.TP, track.NL);
				QueryHelper.Execute(this.libraryDb, cmd2, true);
				int currentIndex = ids.IndexOf(currentId);
				// For example, ids [12, 40] with positions [3, -1] and xe() returning 40 run QS
				// for playlist 12 at 3 only; index 1 holds -1, so no BS is issued.
				for (int i = 0; i < ids.Count; i++) {
					if (positions[i] != -1) {
						string cmd3 = string.Format(WWO.ZLO.QS, ids[i], positions[i]);
						QueryHelper.Execute(this.libraryDb, cmd3, true);
					}
				}
				// When the value from xe() does not appear among the collected ids, IndexOf
				// returns -1 and no BS command is issued.
				if (currentIndex != -1 && positions[currentIndex] != -1) {
					string cmd4 = string.Format(WWO.ZLO.BS, positions[currentIndex]);
					QueryHelper.Execute(this.libraryDb, cmd4, true);
				}
			}

			/// <summary>
			/// Cleans up the album artist and the album after a track is removed. If either record
			/// is not found, nothing is changed.
			/// </summary>
			private void DL(DeviceTrack track) {
				WWO.LongIdRecord albumArtist = this.wy(track.AlbumArtistId);
				WWO.AlbumRecord album = this.wz(track.AlbumId);
				if (albumArtist == null || album == null) {
					return;
				}
				int artistFirstCount = 0;
				int artistSecondCount = 0;
				int artistTrackCount = 0;
				this.I(ref artistFirstCount, ref artistSecondCount, ref artistTrackCount, track.AlbumArtistId);
				int albumFirstCount = 0;
				int albumSecondCount = 0;
				int albumThirdCount = 0;
				int albumTrackCount = 0;
				int albumFifthValue = 0;
				this.Z(ref albumFirstCount, ref albumSecondCount, ref albumThirdCount, ref albumTrackCount, ref albumFifthValue, track.AlbumId);
				// A zero track count deletes the artist row, and its sort entry goes through wx
				// when it has a sort name; otherwise only the flag columns are rewritten.
				if (artistTrackCount == 0) {
					this.I(albumArtist.Id, false);
					if (!string.IsNullOrEmpty(albumArtist.SortName)) {
						this.wx(albumArtist.LongValue);
					}
				} else {
					this.DL(artistFirstCount, artistSecondCount, track.AlbumArtistId);
				}
				if (albumTrackCount == 0) {
					this.Z(track.AlbumId, false);
					if (!string.IsNullOrEmpty(album.SortName)) {
						this.Z(album.LongValue3);
					}
					// When the album belongs to a different artist than the track's album artist,
					// that artist is checked and deleted by the same zero-count rule.
					if (album.LongValue2 != track.AlbumArtistId) {
						WWO.LongIdRecord otherArtist = this.wy(album.LongValue2);
						if (otherArtist != null) {
							int otherFirstCount = 0;
							int otherSecondCount = 0;
							int otherTrackCount = 0;
							this.I(ref otherFirstCount, ref otherSecondCount, ref otherTrackCount, album.LongValue2);
							if (otherTrackCount == 0) {
								this.I(album.LongValue2, false);
								if (!string.IsNullOrEmpty(otherArtist.SortName)) {
									this.wx(otherArtist.LongValue);
								}
							}
						}
					}
				} else {
					// The last argument tells the album update whether the track's album artist
					// was deleted above.
					this.I(albumFirstCount, albumSecondCount, albumThirdCount, albumTrackCount, albumFifthValue, album, track, artistTrackCount == 0);
				}
			}

			/// <summary>
			/// Runs NS for artistId and, when cleanUp is true, the unparameterized RS command after
			/// it.
			/// </summary>
			private void I(long artistId, bool cleanUp) {
				string cmd = string.Format(WWO.ZLO.NS, artistId);
				QueryHelper.Execute(this.libraryDb, cmd, true);
				if (cleanUp) {
					QueryHelper.Execute(this.libraryDb, WWO.ZLO.RS, true);
				}
			}

			/// <summary>
			/// Runs MS for albumId and, when cleanUp is true, the unparameterized JS command after
			/// it.
			/// </summary>
			private void Z(long albumId, bool cleanUp) {
				string cmd = string.Format(WWO.ZLO.MS, albumId);
				QueryHelper.Execute(this.libraryDb, cmd, true);
				if (cleanUp) {
					QueryHelper.Execute(this.libraryDb, WWO.ZLO.JS, true);
				}
			}

			/// <summary>
			/// Deletes a sort entry only when the TX count for sortId is zero; the three deletes
			/// run in the order HX, ZX, GX.
			/// </summary>
			private void wx(long sortId) {
				string cmd = string.Format(WWO.ZLO.TX, sortId);
				int count = QueryHelper.ExecuteInt32(this.libraryDb, cmd, UBO.I(19635), true);
				if (count == 0) {
					string cmd2 = string.Format(WWO.ZLO.HX, sortId);
					string cmd3 = string.Format(WWO.ZLO.ZX, sortId);
					string cmd4 = string.Format(WWO.ZLO.GX, sortId);
					QueryHelper.Execute(this.libraryDb, cmd2, true);
					QueryHelper.Execute(this.libraryDb, cmd3, true);
					QueryHelper.Execute(this.libraryDb, cmd4, true);
				}
			}

			/// <summary>
			/// Works like wx with the album queries, but the deletes run in the order KX, FX, EX.
			/// </summary>
			private void Z(long sortId) {
				string cmd = string.Format(WWO.ZLO.YX, sortId);
				int count = QueryHelper.ExecuteInt32(this.libraryDb, cmd, UBO.I(19635), true);
				if (count == 0) {
					string cmd2 = string.Format(WWO.ZLO.KX, sortId);
					string cmd3 = string.Format(WWO.ZLO.EX, sortId);
					string cmd4 = string.Format(WWO.ZLO.FX, sortId);
					QueryHelper.Execute(this.libraryDb, cmd2, true);
					QueryHelper.Execute(this.libraryDb, cmd4, true);
					QueryHelper.Execute(this.libraryDb, cmd3, true);
				}
			}

			/// <summary>
			/// Rewrites an album's flag and count columns after one of its tracks is removed.
			/// Counts become 0/1 flags, so firstCount 7 gives 1 and 0 gives 0. fifthValue is passed
			/// raw, and trackCount too on the AS path. deviceIndex 1 uses TS with four values and
			/// any other value uses AS with six.
			/// </summary>
			private void I(int firstCount, int secondCount, int thirdCount, int trackCount, int fifthValue, WWO.AlbumRecord album, DeviceTrack track, bool artistRemoved) {
				string cmd = string.Empty;
				if (this.deviceIndex == 1) {
					cmd = string.Format(WWO.ZLO.TS, new object[]
					{
						(firstCount == 0) ? 0 : 1,
						(secondCount == 0) ? 0 : 1,
						fifthValue,
						album.Id
					});
				} else {
					cmd = string.Format(WWO.ZLO.AS, new object[]
					{
						(firstCount == 0) ? 0 : 1,
						(secondCount == 0) ? 0 : 1,
						fifthValue,
						(thirdCount == 0) ? 0 : 1,
						trackCount,
						album.Id
					});
				}
				QueryHelper.Execute(this.libraryDb, cmd, true);
				// When the removed track is the one stored in LongValue1, the first id returned by
				// ES replaces it; if none is returned, GS is run instead.
				if (album.LongValue1 == track.NL) {
					string cmd2 = string.Format(WWO.ZLO.ES, album.Id);
					List<object> remainingIds = QueryHelper.SelectColumn(this.libraryDb, cmd2, UBO.I(14496));
					long replacementId = 0L;
					if (remainingIds != null) {
						if (remainingIds.Count != 0) {
							replacementId = Convert.ToInt64(remainingIds[0]);
						}
					}
					string cmd3 = string.Empty;
					if (replacementId != 0L) {
						cmd3 = string.Format(WWO.ZLO.ZS, replacementId, album.Id);
					} else {
						cmd3 = string.Format(WWO.ZLO.GS, album.Id);
					}
					QueryHelper.Execute(this.libraryDb, cmd3, false);
				}
				WWO.LongIdRecord albumArtist = null;
				if (track.AlbumArtistId != album.LongValue2) {
					albumArtist = this.wy(album.LongValue2);
				}
				// The album's artist columns are reassigned when its own artist was just deleted,
				// or when the album names a different artist whose row no longer exists.
				if ((artistRemoved && album.LongValue2 == track.AlbumArtistId) || (track.AlbumArtistId != album.LongValue2 && albumArtist == null)) {
					string cmd4 = string.Format(WWO.ZLO.YS, album.Id);
					List<object> artistIds = QueryHelper.SelectColumn(this.libraryDb, cmd4, UBO.I(20684));
					if (artistIds != null && artistIds.Count != 0) {
						long artistId = Convert.ToInt64(artistIds[0]);
						// wy can return null when the artist lookup does not find exactly one row.
						long artistSortId = this.wy(artistId).LongValue;
						string cmd5 = string.Format(WWO.ZLO.HS, artistId, artistSortId, album.Id);
						QueryHelper.Execute(this.libraryDb, cmd5, false);
					}
				}
			}

			private void DL(int firstCount, int secondCount, long artistId) {
				// Uses <= 0 rather than == 0, so negative counts also give a 0 flag.
				string cmd = string.Format(WWO.ZLO.IS, (firstCount <= 0) ? 0 : 1, (secondCount <= 0) ? 0 : 1, artistId);
				QueryHelper.Execute(this.libraryDb, cmd, false);
			}

			/// <summary>
			/// Returns the record built by I(row) only when VS yields exactly one row, and null
			/// otherwise.
			/// </summary>
			private WWO.LongIdRecord wy(long artistId) {
				string cmd = string.Format(WWO.ZLO.VS, artistId);
				List<Dictionary<string, object>> rows = QueryHelper.SelectRows(this.libraryDb, cmd, this.movieInfoColumns);
				if (rows != null) {
					if (rows.Count == 1) {
						LongIdRecord result = this.I(rows[0]);
						return result;
					}
				}
				return null;
			}

			/// <summary>
			/// Every path writes all three ref values: one matching row supplies them, and zero or
			/// several rows set them all to 0.
			/// </summary>
			private void I(ref int firstCount, ref int secondCount, ref int trackCount, long artistId) {
				string[] fieldNames = new string[]
				{
					UBO.I(20705),
					UBO.I(20724),
					UBO.I(20739)
				};
				SQLiteParameter[] parameters = HPO.I(1);
				parameters[0] = new SQLiteParameter(UBO.I(19809), artistId);
				List<Dictionary<string, object>> rows = QueryHelper.SelectRows(this.libraryDb, WWO.ZLO.SS, parameters, fieldNames);
				if (rows != null) {
					if (rows.Count == 1) {
						firstCount = Convert.ToInt32(rows[0][UBO.I(20705)]);
						secondCount = Convert.ToInt32(rows[0][UBO.I(20724)]);
						trackCount = Convert.ToInt32(rows[0][UBO.I(20739)]);
						return;
					}
				}
				firstCount = (secondCount = (trackCount = 0));
			}

			private AlbumRecord wz(long albumId) {
				// deviceIndex 1 selects both the PS query and the short column set; other values
				// use OS and the full set, so the two must change together.
				string cmd = string.Format(this.deviceIndex == 1 ? WWO.ZLO.PS : WWO.ZLO.OS, albumId);
				List<Dictionary<string, object>> rows = QueryHelper.SelectRows(this.libraryDb, cmd, this.deviceIndex == 1 ? this.movieInfoColumnsShort : this.movieInfoColumnsFull);
				AlbumRecord result;
				if (rows != null) {
					if (rows.Count == 1) {
						result = this.xw(rows[0]);
						return result;
					}
				}
				return null;
			}

			/// <summary>
			/// The trackCount column is the same one the artist count query uses. fifthValue reads
			/// the fourth name in fieldNames and trackCount the fifth. Zero or several rows set all
			/// five values to 0.
			/// </summary>
			private void Z(ref int firstCount, ref int secondCount, ref int thirdCount, ref int trackCount, ref int fifthValue, long albumId) {
				SQLiteParameter[] parameters = HPO.I(1);
				parameters[0] = new SQLiteParameter(UBO.I(19809), albumId);
				string[] fieldNames = new string[]
				{
					UBO.I(20705),
					UBO.I(20724),
					UBO.I(20760),
					UBO.I(20781),
					UBO.I(20739)
				};
				List<Dictionary<string, object>> rows = QueryHelper.SelectRows(this.libraryDb, WWO.ZLO.XS, parameters, fieldNames);
				if (rows != null) {
					if (rows.Count == 1) {
						firstCount = Convert.ToInt32(rows[0][UBO.I(20705)]);
						secondCount = Convert.ToInt32(rows[0][UBO.I(20724)]);
						thirdCount = Convert.ToInt32(rows[0][UBO.I(20760)]);
						trackCount = Convert.ToInt32(rows[0][UBO.I(20739)]);
						fifthValue = Convert.ToInt32(rows[0][UBO.I(20781)]);
						return;
					}
				}
				firstCount = (secondCount = (thirdCount = (trackCount = (fifthValue = 0))));
			}

			/// <summary>
			/// Removes the track's artist when no tracks remain for it and renumbers the remaining
			/// artist records. Otherwise it updates the artist's counts through the four-argument
			/// DL.
			/// </summary>
			private void LL(DeviceTrack track) {
				WWO.IntIdRecord artist = this.I(track.TrackArtistId);
				// Only tracks whose DI is LDO.OL take this branch, which deletes the artist by
				// TrackArtistId and then looks the artist up again by order.
				if (track.DI == LDO.OL) {
					int firstCount = 0;
					int secondCount = 0;
					int thirdCount = 0;
					int trackCount = 0;
					this.I(ref firstCount, ref secondCount, ref thirdCount, ref trackCount, track.TrackArtistId);
					if (trackCount == 0) {
						this.I(track.TrackArtistId, false);
						List<WWO.IntIdRecord> artists = this.I(true, track.TrackArtistId);
						QueryHelper.Execute(this.libraryDb, string.Format(WWO.ZLO.HB, track.TrackArtistId), true);
						for (int i = 0; i < artists.Count; i++) {
							WWO.IntIdRecord other = artists[i];
							// Each record from I(true, id) has its Id lowered by one, and
							// IntValue1 is set to match before it is written back.
							other.Id -= 1;
							other.IntValue1 = other.Id;
							this.I(other);
						}
						string cmd = string.Format(WWO.ZLO.KB, artist.Id);
						QueryHelper.Execute(this.libraryDb, cmd, true);
					}
					int artistCount = this.LL();
					// For example, if LL() returns 5 and TrackArtistOrder is 105, the lookup uses
					// 4294967295; any other order is looked up as it stands.
					if (artistCount + 100 == track.TrackArtistOrder) {
						artist = this.xa(4294967295L);
					} else {
						artist = this.xa((long)track.TrackArtistOrder);
					}
				}
				if (artist == null) {
					return;
				}
				int remainingFirstCount = 0;
				int remainingSecondCount = 0;
				int remainingThirdCount = 0;
				int remainingTrackCount = 0;
				this.I(ref remainingFirstCount, ref remainingSecondCount, ref remainingThirdCount, ref remainingTrackCount, artist.Id);
				if (track.DI == LDO.OL) {
					// For LDO.OL tracks, the remaining count comes from the US query by
					// TrackArtistOrder rather than the count just read.
					remainingTrackCount = QueryHelper.ExecuteInt32(this.libraryDb, string.Format(WWO.ZLO.US, track.TrackArtistOrder), string.Empty, true);
				}
				if (remainingTrackCount == 0) {
					// An artist whose LongValue is 4294967295 is deleted with cleanUp true and no
					// records are renumbered.
					if (artist.LongValue == 4294967295L) {
						this.I(artist.Id, true);
						return;
					}
					this.I(artist.Id, false);
					List<WWO.IntIdRecord> artists = this.I(false, artist.Id);
					QueryHelper.Execute(this.libraryDb, string.Format(WWO.ZLO.HB, artist.Id), true);
					for (int i = 0; i < artists.Count; i++) {
						WWO.IntIdRecord other = artists[i];
						// Only records above the removed Id shift: with Id 3 removed, a record
						// with Id 5 and LongValue 205 becomes Id 4 and LongValue 105. LongValue
						// 4294967295 never changes.
						if (other.Id > artist.Id) {
							other.Id -= 1;
							if (other.LongValue != 4294967295L) {
								other.LongValue -= 100L;
							}
						}
						// Every record, shifted or not, gets IntValue1 and NewNameOrder refreshed
						// and written back.
						other.IntValue1 = other.Id;
						other.NewNameOrder = other.LongValue;
						this.I(other);
					}
					string cmd2 = string.Format(WWO.ZLO.EB, artist.Id);
					QueryHelper.Execute(this.libraryDb, cmd2, true);
					return;
				}
				this.DL(remainingFirstCount, remainingSecondCount, remainingThirdCount, artist.Id);
			}

			// The closures HLO's sorted inserts use (the compiler's display classes in the shipped
			// build), written from their callers: each holds the record being placed (vd..vk) and
			// I, the predicate List<UDO>.FindIndex finds it by after the list is sorted with DLO.

			/// <summary>The new artist placed by OL (WWO.HLO.AlbumsArtistsGenres.cs).</summary>
			private sealed class MLO {
				public IntIdRecord vh;

				/// <summary>
				/// FindIndex calls this for each element until it returns true, so the result is
				/// the first element equal to vh under ==.
				/// </summary>
				public bool I(UDO item) {
					return item == this.vh;
				}
			}

			/// <summary>The new genre placed by PL (WWO.HLO.AlbumsArtistsGenres.cs).</summary>
			private sealed class JLO {
				public GenreRecord vi;

				/// <summary>
				/// The match uses == between the list element and vi, so a different object with
				/// equal fields does not match.
				/// </summary>
				public bool I(UDO item) {
					return item == this.vi;
				}
			}

			/// <summary>The new composer placed by XL (WWO.HLO.TrackDetails.cs).</summary>
			private sealed class ALO {
				public RenumberedRecord vj;

				public bool I(UDO item) {
					return item == this.vj;
				}
			}

			/// <summary>The track whose title order ZL places (WWO.HLO.TrackDetails.cs).</summary>
			private sealed class TLO {
				public DeviceTrack vk;

				public bool I(UDO item) {
					return item == this.vk;
				}
			}

			/// <summary>
			/// The renamed entry of UpdateTitle (WWO.HLO.Tracks.cs). The list it searches holds a new track
			/// carrying the entry's title as its sort name, not the entry itself, so the entry is
			/// found by that name (guess: the list of UDO shows no other member to match on).
			/// </summary>
			private sealed class XLO {
				public BDO vd;

				/// <summary>
				/// This match compares strings, so when several entries share the sort name,
				/// FindIndex returns the earliest one.
				/// </summary>
				public bool I(UDO item) {
					return item.SortName == this.vd.IB;
				}
			}

			/// <summary>The new album placed by VL (Dalrovan/IOSDevice/WWO.cs).</summary>
			private sealed class RLO {
				public AlbumRecord vg;

				public bool I(UDO item) {
					return item == this.vg;
				}
			}

			/// <summary>The new album artist placed by BL (Dalrovan/IOSDevice/WWO.cs).</summary>
			private sealed class ILO {
				public LongIdRecord vf;

				/// <summary>
				/// A null vf matches only a null element in the list.
				/// </summary>
				public bool I(UDO item) {
					return item == this.vf;
				}
			}
		}
	}
}
