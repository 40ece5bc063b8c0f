/*
 * Keeps a device media library that is split across three SQLite files in step with DeviceTrack
 * objects: it opens the files, reads items back, and adds, removes and retitles them. If the main
 * file is missing, Open first copies template files from a resource folder. Reads start in the
 * library file, and each item is completed with at most one matching row from each of the other
 * two files. Writes are ordered chains of helper calls. Deletions and title changes also queue an
 * operation object, carrying the caller's progress, in deletions or updates. Many failures are
 * logged through JKN.I and come back as empty lists, zero or false rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Data.SQLite;

namespace A
{
	internal partial class WWO : PDO, ZUV, IDisposable
	{
		private partial class HLO
		{
			/// <summary>
			/// Folder holding the live database files; CopyTemplateFiles creates it when absent.
			/// </summary>
			private string databaseDirectory;

			/// <summary>
			/// Read by position: Open uses entry 3 for libraryDb, 4 for dynamicDb and 0 for
			/// extraDb, so at least five entries are needed; CopyTemplateFiles copies every entry
			/// listed.
			/// </summary>
			private string[] databaseFileNames;

			/// <summary>
			/// Templates are looked up in its db subfolder.
			/// </summary>
			private string resourceDirectory;

			/// <summary>
			/// Main file; its existence decides whether templates are copied, and it holds the item
			/// rows read by QueryItems and most writes.
			/// </summary>
			private SQLiteHelper libraryDb;

			private SQLiteHelper dynamicDb;

			private SQLiteHelper extraDb;

			private UUV device;

			private int deviceIndex;

			private string createBookmarkTableSql = "CREATE TABLE bookmark (item_pid INTEGER PRIMARY KEY NOT NULL, time_offset INTEGER DEFAULT 0, db_timestamp INTEGER DEFAULT 0, bookmarkable INTEGER DEFAULT NULL, mhii_link INTEGER DEFAULT 0);";

			/// <summary>
			/// Columns read for each item row in QueryItems; the row dictionary handed to ya is
			/// keyed by these names.
			/// </summary>
			private string[] itemColumns = new string[]
			{
				"item_pid", "album_pid", "title", "description", "track_number", "total_tracks", "disc_number", "total_discs", "year", "bitrate",
				"sample_rate", "file_size", "file_type", "start_time", "stop_time", "volume_adjust", "rank", "user_rating", "has_artwork", "season_number",
				"year", "bpm", "artist", "album", "genre", "episode_sort_id", "grouping", "title", "title_order", "composer",
				"sort_composer", "album_artist", "sort_album_artist", "episode_status_id", "skip_count", "last_skip_date", "sort_album", "sort_artist", "sort_title", "series_name",
				"sort_series_name", "work", "movement_name", "movement_number", "mhii_link", "is_music_video", "content_rating_id", "lyrics", "date_added", "file_path"
			};

			/// <summary>
			/// Per-item row read from dynamicDb in QueryItems; more than one matching row drops the
			/// item.
			/// </summary>
			private string[] itemPlaylistColumns = new string[5]
			{
				"item_pid", "playlist_pid", "distinguished_kind", "playlist_id", "is_hidden"
			};

			/// <summary>
			/// Per-item row read from extraDb in QueryItems, with the same at-most-one rule.
			/// </summary>
			private string[] albumColumns = new string[7]
			{
				"item_pid", "album_pid", "album", "sort_album", "year", "patron_id", "user_rating"
			};

			private string[] chapterColumns = new string[15]
			{
				"chapter_pid", "item_pid", "time_offset", "title", "data_file_index", "data_length", "db_timestamp", "chapter_data", "bookmarkable", "incomplete",
				"left_out", "start_frame_num", "last_rating_update", "played_state", "required_to_play"
			};

			private string[] movieInfoColumns = new string[7]
			{
				"movie_extra_data", "item_pid", "director", "actors", "studio", "sort_studio", "has_chapter_data"
			};

			private string[] movieInfoColumnsFull = new string[18]
			{
				"movie_extra_data", "item_pid", "director", "actors", "studio", "sort_studio", "has_chapter_data", "initial_volume", "process_level", "gapless_heuristic_info",
				"encoder_version", "encoder_vendor", "info_string", "time_played_first", "time_played_last", "gapless_dist_resync_frame", "work", "movement"
			};

			private string[] movieInfoColumnsShort = new string[16]
			{
				"movie_extra_data", "item_pid", "director", "actors", "studio", "sort_studio", "has_chapter_data", "initial_volume", "process_level", "gapless_heuristic_info",
				"encoder_version", "encoder_vendor", "info_string", "time_played_first", "time_played_last", "gapless_dist_resync_frame"
			};

			private string[] playlistColumns = new string[9]
			{
				"item_pid", "title", "parent_playlist_id", "playlist_pid", "position_order", "repeat_still", "repeat_song", "shuffle_songs", "first_animation"
			};

			private string[] showColumns = new string[7]
			{
				"show_pid", "name", "sort_name", "position_order", "created_date", "modified_date", "patron_id"
			};

			private string[] showItemColumns = new string[6]
			{
				"item_pid", "title", "parent_playlist_id", "show_pid", "position_order", "patron_id"
			};

			/// <summary>
			/// UpdateTitle queues one Operation here per changed title.
			/// </summary>
			private List<Operation> updates = new List<Operation>();

			private List<ItemImageOperation> pendingItems = new List<ItemImageOperation>();

			private List<long> itemIds = new List<long>();

			/// <summary>
			/// DeleteItem adds one entry per item, DeleteItems one entry for all items of a kind.
			/// </summary>
			private List<ItemListOperation> deletions = new List<ItemListOperation>();

			private string[] networkColumns = new string[6]
			{
				"menhaden_pid", "net_id", "sort_net_id", "net_id_title_order", "brand_id", "patron_id"
			};

			private string[] textColumns = new string[2]
			{
				"lyrics", "file_path"
			};

			/// <summary>
			/// Close clears it, and Open sets it again only after all three helpers are created.
			/// </summary>
			private bool isOpen = true;

			/// <summary>
			/// Built lazily on first use in UpdateTitle and then shared by every HLO instance.
			/// </summary>
			private static Converter<DeviceTrack, UDO> sortConverter;

			private static Converter<LongIdRecord, UDO> yloSortConverter;

			private static Converter<AlbumRecord, UDO> gloSortConverter;

			private static Converter<IntIdRecord, UDO> floSortConverter;

			private static Converter<GenreRecord, UDO> kloSortConverter;

			private static Converter<RenumberedRecord, UDO> eloSortConverter;

			private static Converter<DeviceTrack, UDO> secondarySortConverter;

			public HLO(string databaseDirectory, string[] databaseFileNames, string resourceDirectory, UUV device, int deviceIndex)
			{
				this.databaseDirectory = databaseDirectory;
				this.databaseFileNames = databaseFileNames;
				this.resourceDirectory = resourceDirectory;
				// Open runs before device and deviceIndex are assigned and does not use them. If
				// the main file is still missing afterwards, the helpers stay null and only a log
				// entry records it.
				Open();
				this.device = device;
				this.deviceIndex = deviceIndex;
			}

			public bool GetVersion(out int version, LDO kind)
			{
				// An empty clause from GetMediaKindClause leaves version at 0. The method returns
				// true even then, and also when QueryInt fails, so callers must judge by the
				// version value.
				string s = GetMediaKindClause(kind, ZLO.I, ZLO.Z, ZLO.DL);
				version = 0;
				if (!string.IsNullOrEmpty(s))
				{
					version = QueryInt(libraryDb, s, "version");
				}
				return true;
			}

			private int QueryInt(SQLiteHelper db, string sql, string column)
			{
				try
				{
					return QueryHelper.ExecuteInt32(db, sql, column, true);
				}
				catch (Exception ex)
				{
					JKN.I("Iterate Looking Exception with sql:" + sql, ex);
					return 0;
				}
			}

			public bool CountItems(out long total, LDO kind, HFV progress)
			{
				total = 0L;
				try
				{
					// Lists pids from libraryDb, then adds one album_pid value per pid, read from
					// dynamicDb.
					string s = GetMediaKindClause(kind, ZLO.LL, ZLO.WL, ZLO.QL);
					if (!string.IsNullOrEmpty(s))
					{
						List<object> list = QueryObjects(libraryDb, s, "pid");
						// This covers progress 10 to 30; a false result ends the count with false
						// and total still 0.
						if (!MediaFileHelper.CheckRandomly(progress, 10, 30))
						{
							return false;
						}
						// The remaining 70 points are split with integer division. 3 pids give
						// steps of 23, so progress reads 53, 76 and 99; above 70 pids the step is
						// 0 and progress stays at 30. The Count check avoids dividing by zero.
						int num = list.Count == 0 ? 0 : 70 / list.Count;
						for (int i = 0; i < list.Count; i++)
						{
							// A true result from GFV.I stops the loop and returns false, leaving
							// the partial total already added.
							if (GFV.I(progress, 30 + num * (i + 1)))
							{
								return false;
							}
							string cmd = string.Format(ZLO.VL, (long)list[i]);
							total += QueryHelper.ExecuteInt64(dynamicDb, cmd, "album_pid", true);
						}
					}
					// MW runs only on the success path, including when the clause is empty; an
					// exception returns false without it.
					if (progress != null)
					{
						progress.MW();
					}
					return true;
				}
				catch (Exception ex)
				{
					JKN.I(ex.Message, MKN.Z);
					return false;
				}
			}

			private List<object> QueryObjects(SQLiteHelper db, string sql, string column)
			{
				try
				{
					return QueryHelper.SelectColumn(db, sql, column);
				}
				catch (Exception ex)
				{
					JKN.I("Get Album pids Exception with sql:" + sql, ex);
					return new List<object>();
				}
			}

			public List<DeviceTrack> GetByType(WDO type)
			{
				List<DeviceTrack> list = new List<DeviceTrack>();
				try
				{
					List<long> list2 = new List<long>();
					// Both flag checks can match, so ids of both kinds are gathered into one list
					// before being mapped to album ids.
					if ((type & WDO.DL) == WDO.DL)
					{
						list2.AddRange(GetSecondKindIds());
					}
					if ((type & WDO.Z) == WDO.Z)
					{
						list2.AddRange(GetFirstKindIds());
					}
					long[] ids = GetAlbumIds(list2.ToArray());
					long[] array = ids;
					foreach (long num in array)
					{
						DeviceTrack uCV = GetById(num);
						// A track is kept only if its LW flags contain every bit of the requested
						// type; for example, DL|Z keeps only tracks carrying both flags.
						if (uCV != null && (uCV.LW & type) == type)
						{
							list.Add(uCV);
						}
					}
				}
				catch (Exception ex)
				{
					// An exception ends the loop and the tracks found so far are returned.
					JKN.I(string.Format("IterateLooking exception by type:[{0}], maybe the fast db file not existed?\r\n\t{1}", type, ex), MKN.Z);
				}
				return list;
			}

			public List<DeviceTrack> GetByKind(LDO kind)
			{
				string s = GetMediaKindClause(kind, ZLO.OL, ZLO.AL, ZLO.TL);
				return QueryItems(s);
			}

			public DeviceTrack GetById(long id)
			{
				// Only the first successfully parsed row is returned; null means no row parsed.
				string cmd = string.Format(ZLO.HL, id);
				List<DeviceTrack> list = QueryItems(cmd);
				if (list.Count != 0)
				{
					return list[0];
				}
				return null;
			}

			private long[] GetAlbumIds(long[] ids)
			{
				List<long> list = new List<long>();
				// A null or empty array returns an empty array without querying dynamicDb.
				if (ids != null && ids.Length > 0)
				{
					string str = "( ";
					int j;
					// Each id becomes a song_pid equality term, joined with OR after the first;
					// ids 5 and 9 give song_pid=5 OR song_pid=9.
					for (j = 0; j < ids.Length; j++)
					{
						if (j == 0)
						{
							str = string.Format("{0} song_pid={1}", str, ids[j]);
						}
						else
						{
							str = string.Format("{0} OR song_pid={1}", str, ids[j]);
						}
					}
					DataTable dataTable = dynamicDb.ExecuteDataTable(str);
					if (dataTable != null && dataTable.Rows.Count > 0)
					{
						foreach (DataRow item in dataTable.Rows)
						{
							// Rows with a NULL album_pid are skipped, so the result can be shorter
							// than the input.
							if (!(item["album_pid"] is DBNull))
							{
								list.Add(Convert.ToInt64(item["album_pid"]));
							}
						}
					}
				}
				return list.ToArray();
			}

			private List<long> GetSecondKindIds()
			{
				return libraryDb.ExecuteColumn<long>(ZLO.NO, "pid");
			}

			private List<long> GetFirstKindIds()
			{
				return libraryDb.ExecuteColumn<long>(ZLO.IO, "pid");
			}

			private List<DeviceTrack> QueryItems(string sql)
			{
				List<DeviceTrack> list = new List<DeviceTrack>();
				// An empty clause, as GetMediaKindClause may return, yields an empty list.
				if (string.IsNullOrEmpty(sql))
				{
					return list;
				}
				// Holds the pid of the row being parsed for the outer log message; it stays 1 if
				// SelectRows itself fails.
				long num = 1L;
				try
				{
					List<Dictionary<string, object>> list2 = QueryHelper.SelectRows(libraryDb, sql, itemColumns);
					foreach (Dictionary<string, object> item in list2)
					{
						// A failure inside one row is logged and skips only that row.
						try
						{
							num = Convert.ToInt64(item["item_pid"]);
							DeviceTrack uCV = ya(item);
							string cmd = string.Format(ZLO.ZL, uCV.NL);
							List<Dictionary<string, object>> list3 = QueryHelper.SelectRows(dynamicDb, cmd, itemPlaylistColumns);
							// Zero matching rows is allowed and passes null on to YL; more than
							// one throws and drops this item.
							if (list3.Count != 1)
							{
								if (list3.Count != 0)
								{
									throw new ArgumentException("Album " + uCV.IB + uCV.NL.ToString());
								}
							}
							string cmd2 = string.Format(ZLO.YL, uCV.NL);
							List<Dictionary<string, object>> list4 = QueryHelper.SelectRows(extraDb, cmd2, albumColumns);
							if (list4.Count != 1)
							{
								if (list4.Count != 0)
								{
									throw new ArgumentException("Playlist " + uCV.IB + uCV.NL.ToString());
								}
							}
							// YL receives the dynamicDb row and the extraDb row, or null for each
							// one that was missing.
							YL(uCV, (list3.Count != 1) ? null : list3[0], (list4.Count != 1) ? null : list4[0]);
							list.Add(uCV);
						}
						catch (Exception ex)
						{
							JKN.I("Parse row exception for: " + ex, MKN.Z);
						}
					}
					return list;
				}
				catch (Exception ex2)
				{
					JKN.I("IterateLooking with sql:" + num.ToString(), ex2);
					return list;
				}
			}

			public void Close()
			{
				// Each helper is closed and nulled only if set. A second Close, or Close after a
				// failed Open, only clears the flag.
				isOpen = false;
				if (null != extraDb)
				{
					extraDb.Close();
					extraDb = null;
				}
				if (null != libraryDb)
				{
					libraryDb.Close();
					libraryDb = null;
				}
				if (null != dynamicDb)
				{
					dynamicDb.Close();
					dynamicDb = null;
				}
			}

			public void Open()
			{
				// Only the file at index 3 is checked for existence; the other two are opened by
				// path without their own check.
				string text = Path.Combine(databaseDirectory, databaseFileNames[3]);
				if (!File.Exists(text))
				{
					CopyTemplateFiles();
				}
				// Checked again because the copy may have failed or the template may be absent.
				if (File.Exists(text))
				{
					try
					{
						libraryDb = new SQLiteHelper(text);
						dynamicDb = new SQLiteHelper(Path.Combine(databaseDirectory, databaseFileNames[4]));
						extraDb = new SQLiteHelper(Path.Combine(databaseDirectory, databaseFileNames[0]));
						isOpen = true;
					}
					catch (Exception ex)
					{
						// If a later constructor throws, earlier helpers stay assigned and isOpen
						// keeps its previous value.
						JKN.I(string.Format("Load database file exception:\r\n\t{0}", text), ex);
					}
				}
				else
				{
					JKN.I(string.Format("Load database file exception:\r\n\t{0}", text), MKN.Z);
				}
			}

			private bool CopyTemplateFiles()
			{
				bool result = true;
				try
				{
					if (!Directory.Exists(databaseDirectory))
					{
						Directory.CreateDirectory(databaseDirectory);
					}
					string text = Path.Combine(resourceDirectory, "db");
					// If the template folder is missing, nothing is copied and the method still
					// returns true.
					if (Directory.Exists(text))
					{
						string[] array = databaseFileNames;
						foreach (string text2 in array)
						{
							if (File.Exists(Path.Combine(text, text2)))
							{
								// File.Copy without overwrite throws if the target exists; the
								// catch then returns false, and later files in the list are not
								// copied.
								File.Copy(Path.Combine(text, text2), Path.Combine(databaseDirectory, text2));
							}
						}
					}
				}
				catch (Exception ex)
				{
					result = false;
					JKN.I("CopyAiFiles exception:", ex);
				}
				return result;
			}

			public bool AddItem(DeviceTrack item, Bitmap artwork)
			{
				try
				{
					Stopwatch stopwatch = new Stopwatch();
					MediaFileHelper.TraceElapsed(stopwatch);
					// An artwork index is chosen only when a bitmap is given. It is the highest
					// thumb_max_index plus one, or 100 when none is above 0; values 100 and 104
					// give 105.
					if (artwork != null)
					{
						List<object> list = QueryHelper.SelectColumn(libraryDb, ZLO.IP, "thumb_max_index");
						int num = 0;
						for (int i = 0; i < list.Count; i++)
						{
							int num2 = Convert.ToInt32(list[i]);
							if (num < num2)
							{
								num = num2;
							}
						}
						if (num == 0)
						{
							item.HU = 100;
						}
						else
						{
							item.HU = num + 1;
						}
					}
					MediaFileHelper.TraceElapsed(stopwatch, "SongEntry initiating");
					MediaFileHelper.TraceElapsed(stopwatch);
					// The nine calls run in this fixed order, each timed. An exception in any of
					// them returns false, and earlier calls' changes are not undone in this
					// method.
					BL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddSong");
					MediaFileHelper.TraceElapsed(stopwatch);
					VL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddSongExt");
					MediaFileHelper.TraceElapsed(stopwatch);
					OL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddRelated");
					MediaFileHelper.TraceElapsed(stopwatch);
					PL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddPlaylist");
					MediaFileHelper.TraceElapsed(stopwatch);
					XL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddPlaylistItem");
					MediaFileHelper.TraceElapsed(stopwatch);
					SL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddPodcast");
					MediaFileHelper.TraceElapsed(stopwatch);
					NL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddPatron");
					MediaFileHelper.TraceElapsed(stopwatch);
					IL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "AddMhsetCategory");
					MediaFileHelper.TraceElapsed(stopwatch);
					AL(item);
					MediaFileHelper.TraceElapsed(stopwatch, "Add Bookmark");
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}

			public bool DeleteItem(long id, YCV links, ACV artwork, string[] artworkFiles, string root, HFV progress)
			{
				DeviceTrack uCV = GetById(id);
				// When the item exists, the progress object goes to the queued operation; MW is
				// called here only when the item is not found.
				if (uCV != null)
				{
					RemoveItem(uCV, links, artwork, artworkFiles, root);
					deletions.Add(new ItemListOperation(progress)
					{
						Items = 
						{
							uCV
						}
					});
					return true;
				}
				if (progress != null)
				{
					progress.MW();
				}
				return false;
			}

			public void RemoveItem(DeviceTrack item, YCV links, ACV artwork, string[] artworkFiles, string root)
			{
				int count;
				// Link cleanup runs only when links is given. Each linked id reported by HL is
				// handled before VUV.LL is called for the item itself.
				if (links != null)
				{
					VUV.I(links, item.NL, item.DI);
					// A nonzero TL result skips the loop, and a nonzero HL result skips that
					// index.
					if (links.TL(out count) == 0)
					{
						for (int i = 0; i < count; i++)
						{
							if (links.HL(i, out long linkedId) == 0)
							{
								VUV.Z(links, linkedId, item.NL);
							}
						}
					}
					VUV.LL(links, item.NL);
				}
				// Artwork files are handled only when this item is the only user of its artwork
				// index, as counted by CountArtworkUsage.
				if (artwork != null && item.HU != 0 && CountArtworkUsage(item.HU) == 1)
				{
					EDO.I(artworkFiles, artwork, 0L, item.HU, root);
				}
				int version = 0;
				// Version 0, from an empty clause or a failed query, selects the table-clearing
				// path below.
				GetVersion(out version, LDO.Z);
				if (version > 1)
				{
					try
					{
						// Seven per-item calls run in order. An exception stops the rest and is
						// swallowed, so the caller sees no failure.
						I(item);
						Z(item);
						DL(item);
						LL(item);
						WL(item);
						QL(item);
						LL(item.NL);
					}
					catch (Exception)
					{
					}
					return;
				}
				try
				{
					// These statements have no WHERE clause, so every row of each listed table is
					// deleted, not only this item's rows.
					string[] array = new string[16]
					{
						"chapter_data", "actor_data", "director_data", "extra_data", "info_string", "formats", "atom_numbers", "chapters", "route_quotes", "route_data",
						"stops", "seeds", "match_data", "db_info", "pl_ghost_data_library", "playlist_pl_ghost_data_entry"
					};
					string[] array2 = array;
					string s = "DELETE FROM ";
					string[] array3 = array2;
					for (int j = 0; j < array3.Length; j++)
					{
						string text = array3[j];
						string cmd = s + text;
						// Two tables live in the other files: pl_ghost_data_library in dynamicDb
						// and playlist_pl_ghost_data_entry in extraDb. The rest are in libraryDb.
						switch (text)
						{
						default:
							QueryHelper.Execute(libraryDb, cmd, true);
							break;
						case "pl_ghost_data_library":
							QueryHelper.Execute(dynamicDb, cmd, true);
							break;
						case "playlist_pl_ghost_data_entry":
							QueryHelper.Execute(extraDb, cmd, true);
							break;
						}
					}
					// A failure in any earlier statement skips the remaining ones, including
					// ZLO.DS and LL(0L).
					QueryHelper.Execute(libraryDb, ZLO.DS, true);
					LL(0L);
				}
				catch (Exception)
				{
				}
			}

			private int CountArtworkUsage(int artworkId)
			{
				string cmd = string.Format(ZLO.EW, artworkId);
				// RemoveItem compares this count to 1.
				int result = QueryHelper.ExecuteInt32(libraryDb, cmd, string.Empty, true);
				return result;
			}

			public bool DeleteItems(LDO kind, YCV links, ACV artwork, string[] artworkFiles, string root, HFV progress)
			{
				// Every item of the kind is removed first, then all are queued in a single
				// operation; the result is true even for an empty list.
				List<DeviceTrack> list = GetByKind(kind);
				foreach (DeviceTrack item in list)
				{
					RemoveItem(item, links, artwork, artworkFiles, root);
				}
				ItemListOperation lWO = new ItemListOperation(progress);
				lWO.Items.AddRange(list);
				deletions.Add(lWO);
				return true;
			}

			public bool UpdateTitle(BDO entry, HFV progress)
			{
				XLO xLO = new XLO();
				xLO.vd = entry;
				// The stored track is looked up by the entry's pid and its title compared; an
				// unchanged title completes progress and returns false.
				DeviceTrack uCV = GetById(xLO.vd.NL);
				if (uCV.IB != xLO.vd.IB)
				{
					SQLiteParameter[] array = new SQLiteParameter[1];
					array[0] = new SQLiteParameter("@title", uCV.IB);
					SQLiteParameter[] obj = array;
					SQLiteParameter[] array2 = new SQLiteParameter[1];
					array2[0] = new SQLiteParameter("@title", xLO.vd.IB);
					SQLiteParameter[] array3 = array2;
					// num and num2 are the ZLO.LN title_order results for the old and the new
					// title. A num2 of 0 means a new position is computed for the entry.
					int num = QueryHelper.ExecuteInt32(libraryDb, ZLO.LN, obj, "title_order", true);
					int num2 = QueryHelper.ExecuteInt32(libraryDb, ZLO.LN, array3, "title_order", true);
					if (num2 == 0)
					{
						// Collects sort_title and item_pid for the rows matched here, then appends
						// the entry with its new title as sort name so the sorted list contains
						// it.
						string cmd = string.Format("SELECT sort_title,item_pid FROM item WHERE item.year={0} AND item.is_music_video=0", xLO.vd.NL);
						List<Dictionary<string, object>> list = QueryHelper.SelectRows(libraryDb, cmd, new string[] { "item_pid", "sort_title" });
						List<DeviceTrack> list2 = new List<DeviceTrack>();
						foreach (Dictionary<string, object> item in list)
						{
							DeviceTrack uCV2 = new DeviceTrack();
							uCV2.SortName = (!(item["sort_title"] is DBNull) ? item["sort_title"].ToString() : string.Empty);
							uCV2.NL = Convert.ToInt64(item["item_pid"]);
							list2.Add(uCV2);
						}
						DeviceTrack uCV3 = new DeviceTrack();
						uCV3.SortName = xLO.vd.IB;
						uCV3.NL = xLO.vd.NL;
						list2.Add(uCV3);
						int num3 = 0;
						List<DeviceTrack> list3 = list2;
						if (sortConverter == null)
						{
							sortConverter = new Converter<DeviceTrack, UDO>(xq);
						}
						List<UDO> list4 = list3.ConvertAll(sortConverter);
						list4.Sort(new DLO());
						// Positions are spaced by 100: index 0 gives 100 and index 2 gives 300.
						// Not finding the entry throws ArgumentException, which this method does
						// not catch.
						int num4 = list4.FindIndex(xLO.I);
						if (num4 != -1)
						{
							num3 = (num4 + 1) * 100;
						}
						else
						{
							throw new ArgumentException("Sort position of the title was not found.");
						}
						if (num3 != uCV.TitleOrder)
						{
							string text = string.Empty;
							// When num is 1, the shift statement depends on direction: ZLO.VN gets
							// (old, new) when the title moves later, and ZLO.BN gets (new, old)
							// when it moves earlier. Otherwise ZLO.NP runs with the new position
							// alone.
							if (num == 1)
							{
								if (num3 > uCV.TitleOrder)
								{
									text = string.Format(ZLO.VN, uCV.TitleOrder, num3);
								}
								else if (num3 < uCV.TitleOrder)
								{
									text = string.Format(ZLO.BN, num3, uCV.TitleOrder);
								}
							}
							else
							{
								text = string.Format(ZLO.NP, num3);
							}
							QueryHelper.Execute(libraryDb, text, true);
						}
						// ZLO.QN is bound in this order: title, new order, title again, pid.
						SQLiteParameter[] array4 = new SQLiteParameter[4];
						array4[0] = new SQLiteParameter("@title", xLO.vd.IB);
						array4[1] = new SQLiteParameter("@title_order", num3);
						array4[2] = new SQLiteParameter("@title", xLO.vd.IB);
						array4[3] = new SQLiteParameter("@pid", xLO.vd.NL);
						SQLiteParameter[] array5 = array4;
						QueryHelper.Execute(libraryDb, ZLO.QN, array5, true);
					}
					else
					{
						SQLiteParameter[] array6 = new SQLiteParameter[1];
						array6[0] = new SQLiteParameter("@title", xLO.vd.IB);
						SQLiteParameter[] value = array6;
						// When the new title already exists, its order is read through ZLO.WN
						// using the sort_album column.
						int num5 = QueryHelper.ExecuteInt32(libraryDb, ZLO.WN, value, "sort_album", false);
						SQLiteParameter[] array7 = new SQLiteParameter[4];
						array7[0] = new SQLiteParameter("@title", xLO.vd.IB);
						array7[1] = new SQLiteParameter("@title_order", num5);
						array7[2] = new SQLiteParameter("@title", xLO.vd.IB);
						array7[3] = new SQLiteParameter("@pid", xLO.vd.NL);
						SQLiteParameter[] value2 = array7;
						QueryHelper.Execute(libraryDb, ZLO.QN, value2, true);
						// ZLO.AX, formatted with the old title order, runs only when num is 1.
						if (num == 1)
						{
							string cmd = string.Format(ZLO.AX, uCV.TitleOrder);
							QueryHelper.Execute(libraryDb, cmd, true);
						}
					}
					// Each successful change queues one Operation with the caller's progress; MW
					// is not called on this path.
					updates.Add(new Operation(progress));
					return true;
				}
				progress.MW();
				return false;
			}
		}
	}
}
