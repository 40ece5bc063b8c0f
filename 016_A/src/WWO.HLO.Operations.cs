/*
 * Reads track and playlist records for the nested HLO class, from a library database and from
 * playlist files on disk. ya turns one query row into a DeviceTrack, mapping null columns to -1,
 * an empty string, 0 or DateTime.MinValue. It derives the media kind from several flag columns,
 * maps that through I, and hands the track to GL for further lookups by id. YL fills location and
 * statistics fields from two more rows. Playlists come from a database query run through xo and
 * built row by row by yb, or from PL*.itdb files built by I(FileInfo). All query texts are ZLO
 * properties formatted with ids through string.Format.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace A
{
    internal partial class WWO : PDO, ZUV, IDisposable
    {
        private partial class HLO
        {
            /// <summary>
            /// Returns the updates field itself, not a copy, so a caller that adds to or clears
            /// this list changes HLO's own state.
            /// </summary>
            public List<Operation> Items
            {
                get
                {
                    return this.updates;
                }
            }

            /// <summary>
            /// Hands out the live pendingItems list; changes made through it are seen by every
            /// other reader of this HLO.
            /// </summary>
            public List<ItemImageOperation> Groups
            {
                get
                {
                    return this.pendingItems;
                }
            }

            /// <summary>
            /// Exposes the itemIds field by reference, like the other list properties.
            /// </summary>
            public List<long> ModifiedPlaylistIds
            {
                get
                {
                    return this.itemIds;
                }
            }

            /// <summary>
            /// Returns the deletions list itself, so edits through this property go straight into
            /// HLO's state.
            /// </summary>
            public List<ItemListOperation> Entries
            {
                get
                {
                    return this.deletions;
                }
            }

            public bool IsOpen
            {
                get
                {
                    return this.isOpen;
                }
            }

            /// <summary>
            /// Returns its argument typed as UDO, so a DeviceTrack can be passed where a UDO is
            /// expected; xr has the same body.
            /// </summary>
            private static UDO xq(DeviceTrack item)
            {
                return item;
            }

            /// <summary>
            /// Same pattern as xq: returns the LongIdRecord argument typed as UDO.
            /// </summary>
            private static UDO xv(LongIdRecord item)
            {
                return item;
            }

            /// <summary>
            /// Returns the AlbumRecord argument typed as UDO.
            /// </summary>
            private static UDO yc(AlbumRecord item)
            {
                return item;
            }

            /// <summary>
            /// Returns the IntIdRecord argument typed as UDO.
            /// </summary>
            private static UDO yd(IntIdRecord item)
            {
                return item;
            }

            /// <summary>
            /// Returns the GenreRecord argument typed as UDO.
            /// </summary>
            private static UDO yh(GenreRecord item)
            {
                return item;
            }

            /// <summary>
            /// Returns the RenumberedRecord argument typed as UDO.
            /// </summary>
            private static UDO yk(RenumberedRecord item)
            {
                return item;
            }

            /// <summary>
            /// Same body as xq; both take a DeviceTrack and return it as a UDO.
            /// </summary>
            private static UDO xr(DeviceTrack item)
            {
                return item;
            }

            /// <summary>
            /// Builds a DeviceTrack from one row keyed by column name. Every column read here must
            /// be present in the row's keys; only DBNull is treated as missing. The finished track
            /// has also been through GL, so callers get the extra per-album and per-item data as
            /// well. Location and statistics are not set here; YL fills those from separate rows.
            /// </summary>
            DeviceTrack ya(Dictionary<string, object> row)
            {
                try
                {
                    DeviceTrack track = new DeviceTrack();
                    // item_pid has no null check, so a DBNull here makes Convert.ToInt64 throw and
                    // the whole row fails. NL is the id that GL later formats into its per-item
                    // queries.
                    track.NL = Convert.ToInt64(row["item_pid"]);
                    if (row["album_artist"] == DBNull.Value)
                    {
                        // -1 marks an absent id or order in the fields that follow, so code
                        // reading these fields must treat -1 as "none" and not as an index.
                        track.AlbumArtistId = -1L;
                    }
                    else
                    {
                        track.AlbumArtistId = Convert.ToInt64(row["album_artist"]);
                    }
                    if (row["album_pid"] == DBNull.Value)
                    {
                        track.AlbumId = -1L;
                    }
                    else
                    {
                        track.AlbumId = Convert.ToInt64(row["album_pid"]);
                    }
                    if (row["composer"] == DBNull.Value)
                    {
                        track.ComposerId = -1;
                    }
                    else
                    {
                        track.ComposerId = Convert.ToInt32(row["composer"]);
                    }
                    if (row["genre_id"] == DBNull.Value)
                    {
                        track.GenreId = -1;
                    }
                    else
                    {
                        track.GenreId = Convert.ToInt32(row["genre_id"]);
                    }
                    if (row["artist"] == DBNull.Value)
                    {
                        track.TrackArtistId = -1;
                    }
                    else
                    {
                        track.TrackArtistId = Convert.ToInt32(row["artist"]);
                    }
                    if (row["album_artist_order"] == DBNull.Value)
                    {
                        track.AlbumArtistOrder = -1;
                    }
                    else
                    {
                        track.AlbumArtistOrder = Convert.ToInt32(row["album_artist_order"]);
                    }
                    if (row["album_order"] == DBNull.Value)
                    {
                        track.AlbumOrder = -1;
                    }
                    else
                    {
                        track.AlbumOrder = Convert.ToInt32(row["album_order"]);
                    }
                    if (row["artist_order"] == DBNull.Value)
                    {
                        track.TrackArtistOrder = -1;
                    }
                    else
                    {
                        track.TrackArtistOrder = Convert.ToInt32(row["artist_order"]);
                    }
                    if (row["composer_order"] == DBNull.Value)
                    {
                        track.ComposerOrder = -1;
                    }
                    else
                    {
                        track.ComposerOrder = Convert.ToInt32(row["composer_order"]);
                    }
                    if (row["series_name_order"] == DBNull.Value)
                    {
                        track.SeriesNameOrder = -1;
                    }
                    else
                    {
                        track.SeriesNameOrder = Convert.ToInt32(row["series_name_order"]);
                    }
                    if (row["extra_data"] == DBNull.Value)
                    {
                        track.PhysicalOrder = -1;
                    }
                    else
                    {
                        track.PhysicalOrder = Convert.ToInt32(row["extra_data"]);
                    }
                    // When genre_order is DBNull, the marker is set to the very sentinel it is
                    // tested against, so the Codec branch sees "no value". A stored genre_order
                    // equal to that sentinel also gives an empty Codec. codec_type is read only
                    // when the marker differs.
                    long codecMarker = (row["genre_order"] != DBNull.Value) ? Convert.ToInt64(row["genre_order"]) : 4294967295u;
                    if (codecMarker != 4294967295L)
                    {
                        track.Codec = row["codec_type"].ToString();
                    }
                    else
                    {
                        track.Codec = string.Empty;
                    }
                    if (row["genre_order"] == DBNull.Value)
                    {
                        track.GenreOrder = -1;
                    }
                    else
                    {
                        // Convert.ToInt32 throws OverflowException for a stored value outside the
                        // Int32 range, such as 4294967295. The empty catch then leaves GenreOrder
                        // unassigned instead of failing the whole row.
                        try
                        {
                            track.GenreOrder = Convert.ToInt32(row["genre_order"]);
                        }
                        catch
                        {
                        }
                    }
                    if (row["title_order"] == DBNull.Value)
                    {
                        track.TitleOrder = -1;
                    }
                    else
                    {
                        track.TitleOrder = Convert.ToInt32(row["title_order"]);
                    }
                    if (row["aperture"] == DBNull.Value)
                    {
                        track.ApertureValue = string.Empty;
                    }
                    else
                    {
                        track.ApertureValue = row["aperture"].ToString();
                    }
                    // These flag columns have no DBNull check, so each must hold a number. A flag
                    // counts as set only when it equals exactly 1.
                    int isVideo = Convert.ToInt32(row["is_video"]);
                    int isMovie = Convert.ToInt32(row["is_movie"]);
                    int isPodcast = Convert.ToInt32(row["is_podcast"]);
                    // IsMovie is filled from the is_audiobook column and acts as the second
                    // discriminator in every branch of the media-kind choice below.
                    track.IsMovie = (Convert.ToInt32(row["is_audiobook"]) == 1);
                    int mediaType = Convert.ToInt32(row["media_type"]);
                    track.MediaType = mediaType;
                    // is_video wins over is_movie, and is_movie wins over is_podcast. Example:
                    // is_video=0, is_movie=1, is_audiobook=1 gives WUV.PL. With all three flags 0,
                    // the raw media_type number is cast straight to WUV.
                    if (isVideo == 1)
                    {
                        if (track.IsMovie)
                        {
                            track.MediaKind = WUV.WL;
                        }
                        else
                        {
                            track.MediaKind = WUV.LL;
                        }
                    }
                    else
                    {
                        if (isMovie == 1)
                        {
                            if (track.IsMovie)
                            {
                                track.MediaKind = WUV.PL;
                            }
                            else
                            {
                                track.MediaKind = WUV.OL;
                            }
                        }
                        else
                        {
                            if (isPodcast == 1)
                            {
                                track.MediaKind = WUV.BL;
                            }
                            else
                            {
                                track.MediaKind = (WUV)mediaType;
                            }
                        }
                    }
                    // DI must be set before GL runs, because GL compares it with LDO.WL to decide
                    // whether to fetch video info.
                    track.DI = this.I(track.MediaKind);
                    if (row["cddb_disc_id"] == DBNull.Value)
                    {
                        track.CdDbDiscId = string.Empty;
                    }
                    else
                    {
                        track.CdDbDiscId = row["cddb_disc_id"].ToString();
                    }
                    if (row["disc_number"] == DBNull.Value)
                    {
                        track.DiscNumber = string.Empty;
                    }
                    else
                    {
                        track.DiscNumber = row["disc_number"].ToString();
                    }
                    track.GaplessResync = Convert.ToInt32(row["        gapless_resy"]);
                    // GaplessHeuristic is assigned only when the column has a value; on DBNull it
                    // keeps whatever the DeviceTrack already held.
                    if (row["gapless_heuristic_info"] != DBNull.Value)
                    {
                        track.GaplessHeuristic = Convert.ToInt32(row["gapless_heuristic_info"]);
                    }
                    track.MediaUrl = ((row["media_url"] == DBNull.Value) ? string.Empty : row["media_url"].ToString());
                    if (row["rule_version"] == DBNull.Value)
                    {
                        track.RuleVersion = string.Empty;
                    }
                    else
                    {
                        track.RuleVersion = row["rule_version"].ToString();
                    }
                    if (row["sample_rate"] == DBNull.Value)
                    {
                        track.sampleRate = string.Empty;
                    }
                    else
                    {
                        track.sampleRate = row["sample_rate"].ToString();
                    }
                    track.SK = Convert.ToInt32(row["bit_rate"]);
                    track.Unknown284 = Convert.ToInt32(row["unk284"]);
                    track.Gain = Convert.ToDouble(row["volume_normalization_nominal_energy"]);
                    track.Credits = Convert.ToString(row["credits"]);
                    track.Grouping = Convert.ToString(row["work"]);
                    // Keys go into WF in a fixed set. Grouping, EpisodeNumber and Artwork are
                    // added here, and GL adds VideoInfo, Genre, SeasonNumber, VideoQuality and
                    // TrackArtist, so no key is added twice for one track.
                    track.WF.Add(DSV.Grouping, track.Grouping);
                    track.GeniusId = ((row["itunes_genius_id"] == DBNull.Value) ? 0L : Convert.ToInt64(row["itunes_genius_id"]));
                    // MediaClass is Spoken when the kind is WUV.BL or WUV.VL, or when IsMovie is
                    // set. Every other track, whatever its kind, is Music.
                    track.MediaClass = (((track.MediaKind == WUV.BL || track.MediaKind == WUV.VL || track.IsMovie) ? WDO.Spoken : WDO.Music));
                    long releaseTime = (row["release_datetime"] == DBNull.Value) ? 0L : Convert.ToInt64(row["release_datetime"]);
                    // A zero or DBNull timestamp never reaches ABO.VL and becomes
                    // DateTime.MinValue. The same rule applies to every date built in this file.
                    track.UE = ((releaseTime == 0L) ? DateTime.MinValue : ABO.VL(releaseTime));
                    long redownloadTime = (row["purchase_history_redownload_params"] == DBNull.Value) ? 0L : Convert.ToInt64(row["purchase_history_redownload_params"]);
                    track.PurchaseHistoryRedownload_Params = ((redownloadTime == 0L) ? DateTime.MinValue : ABO.VL(redownloadTime));
                    // Like GaplessHeuristic, this field is left untouched when the column is
                    // DBNull.
                    if (row["purchase_history_download_param_tail"] != DBNull.Value)
                    {
                        track.PurchaseHistoryDownload_Param_Tail = Convert.ToInt32(row["purchase_history_download_param_tail"]);
                    }
                    track.RestrictedToLocalLibrary = Convert.ToInt32(row["restricted_to_local_library_flag"]);
                    track.EqPresetIndex = Convert.ToInt32(row["eq_preset_index"]);
                    track.TrackType = Convert.ToInt32(row["track_type"]);
                    track.SortName = ((row["sort_name"] == DBNull.Value) ? string.Empty : row["sort_name"].ToString());
                    track.SortTitle = ((row["sort_title"] == DBNull.Value) ? string.Empty : row["sort_title"].ToString());
                    track.TU = ((row["sort_album"] == DBNull.Value) ? string.Empty : row["sort_album"].ToString());
                    // AlbumArtist holds the text of album_artist_order, the same column already
                    // parsed into AlbumArtistOrder. Likewise the composer column feeds both
                    // ComposerId and Composer.
                    track.AlbumArtist = ((row["album_artist_order"] == DBNull.Value) ? string.Empty : row["album_artist_order"].ToString());
                    track.Composer = ((row["composer"] == DBNull.Value) ? string.Empty : row["composer"].ToString());
                    track.WF.Add(DSV.EpisodeNumber, ((row["episode_number"] == DBNull.Value) ? string.Empty : row["episode_number"].ToString()));
                    track.ContentRating = ((row["content_rating"] == DBNull.Value) ? 0 : Convert.ToInt32(row["content_rating"]));
                    int lyricsFlag = (row["lyrics_flag"] == DBNull.Value) ? 0 : Convert.ToInt32(row["lyrics_flag"]);
                    track.HasLyrics = (lyricsFlag == 1);
                    // -1 stands for a DBNull artwork_count. In that case no lookup runs and
                    // Artwork is stored as an empty string.
                    int artworkCount = (row["artwork_count"] == DBNull.Value) ? (-1) : Convert.ToInt32(row["artwork_count"]);
                    if (artworkCount == -1)
                    {
                        track.WF.Add(DSV.Artwork, string.Empty);
                    }
                    else
                    {
                        // The count is formatted into ZLO.SL and the scalar result is stored as
                        // text. Convert.ToString turns a null scalar into an empty string.
                        string artwork = Convert.ToString(this.libraryDb.ExecuteScalar(string.Format(ZLO.SL, artworkCount)));
                        track.WF.Add(DSV.Artwork, artwork);
                    }
                    track.FairPlaySongID = ((row["remote_id"] == DBNull.Value) ? 0 : Convert.ToInt32(row["remote_id"]));
                    // Enrichment happens last, after DI, AlbumId and NL are set, because GL's
                    // queries are built from those values.
                    this.GL(track);
                    return track;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            /// <summary>
            /// Adds data that needs its own queries, keyed by the item id (NL) and the album id. A
            /// query that returns no row, or more than one row, leaves that group of fields unset
            /// instead of failing. An exception from a query propagates to ya.
            /// </summary>
            private void GL(DeviceTrack track)
            {
                if (track.DI == LDO.WL)
                {
                    string videoInfo = Convert.ToString(this.libraryDb.ExecuteScalar(string.Format(ZLO.PL, track.NL)));
                    track.WF.Add(DSV.VideoInfo, videoInfo);
                }
                track.WI = Convert.ToString(this.libraryDb.ExecuteScalar(string.Format(ZLO.IL, track.AlbumId)));
                track.AlbumInfo = QueryHelper.ExecuteInt32(this.libraryDb, string.Format(ZLO.JL, track.AlbumId), string.Empty, true);
                string sql = string.Format(ZLO.XL, track.NL);
                List<Dictionary<string, object>> infoRows = QueryHelper.SelectRows(this.libraryDb, sql, this.networkColumns);
                // Exactly one row is required. With zero or several rows, ArtistItemPid, UN and
                // the four WF keys below are not added for this track.
                if (infoRows != null && infoRows.Count == 1)
                {
                    Dictionary<string, object> info = infoRows[0];
                    track.ArtistItemPid = ((info["artist_pid"] == DBNull.Value) ? 0 : Convert.ToInt32(info["artist_pid"]));
                    track.WF.Add(DSV.Genre, ((info["genre"] == DBNull.Value) ? string.Empty : info["genre"].ToString()));
                    track.WF.Add(DSV.SeasonNumber, ((info["season_number"] == DBNull.Value) ? string.Empty : info["season_number"].ToString()));
                    track.WF.Add(DSV.VideoQuality, ((info["video_quality_info"] == DBNull.Value) ? string.Empty : info["video_quality_info"].ToString()));
                    int width = (info["item_width"] == DBNull.Value) ? 0 : Convert.ToInt32(info["item_width"]);
                    int height = (info["item_height"] == DBNull.Value) ? 0 : Convert.ToInt32(info["item_height"]);
                    // A missing width or height becomes 0, so UN is Size(0, 0) when both are
                    // DBNull.
                    track.UN = new Size(width, height);
                }
                string detailSql = string.Format(ZLO.NL, track.NL);
                List<Dictionary<string, object>> detailRows = QueryHelper.SelectRows(this.libraryDb, detailSql, this.textColumns);
                // Same one-row rule as above: without a single detail row, TrackArtist is not
                // added and ReleaseDateHash is left unset.
                if (detailRows != null && detailRows.Count == 1)
                {
                    Dictionary<string, object> detail = detailRows[0];
                    track.WF.Add(DSV.TrackArtist, ((detail["track_artist_pid"] == DBNull.Value) ? string.Empty : detail["track_artist_pid"].ToString()));
                    long releaseDateHash = (detail["release_date_md5"] == DBNull.Value) ? 0L : Convert.ToInt64(detail["release_date_md5"]);
                    track.ReleaseDateHash = ((releaseDateHash == 0L) ? DateTime.MinValue : ABO.VL(releaseDateHash));
                }
            }

            /// <summary>
            /// Fills file-location and statistics fields from two separately fetched rows. Either
            /// row may be null, which skips its block. The location block runs first because the
            /// stats block formats LocationKindId into a query.
            /// </summary>
            private void YL(DeviceTrack track, Dictionary<string, object> locationRow, Dictionary<string, object> statsRow)
            {
                if (locationRow != null)
                {
                    string localUrl = locationRow["local_url"].ToString();
                    track.Location = locationRow["location"].ToString();
                    // KEN.I combines the resource directory with local_url and location. The '/'
                    // separators in the result are then swapped for the platform's separator, so
                    // on Windows "a/b.m4a" becomes "a\b.m4a".
                    track.LocalPath = KEN.I(this.resourceDirectory, localUrl, track.Location).Replace('/', Path.DirectorySeparatorChar);
                    track.FileSize = ((locationRow["file_size"] == DBNull.Value) ? 0L : Convert.ToInt64(locationRow["file_size"]));
                    track.FileModifiedAt = ((locationRow["date_modified"] == DBNull.Value) ? DateTime.MinValue : ABO.VL(Convert.ToInt64(locationRow["date_modified"])));
                    // Has no DBNull check, so location_kind_id must hold a number whenever a
                    // location row is given.
                    track.LocationKindId = Convert.ToInt32(locationRow["location_kind_id"]);
                }
                if (statsRow != null)
                {
                    track.ExcludeFromShuffle = Convert.ToInt32(statsRow["exclude_from_shuffle"]);
                    long lastAccessed = (statsRow["last_accessed_date"] == DBNull.Value) ? 0L : Convert.ToInt64(statsRow["last_accessed_date"]);
                    // Like the other dates, a missing or zero last_accessed_date maps to
                    // DateTime.MinValue.
                    track.LastAccessedAt = ((lastAccessed == 0L) ? DateTime.MinValue : ABO.VL(lastAccessed));
                    track.MarkRemoved = Convert.ToInt32(statsRow["mark_removed"]);
                    // When locationRow was null, LocationKindId still holds whatever value the
                    // track had before this call. That value is what gets formatted into the query
                    // here.
                    track.WF.Add(DSV.LocationKind, Convert.ToString(this.libraryDb.ExecuteScalar(string.Format(ZLO.GL, track.LocationKindId))));
                    track.Hidden = ((statsRow["hidden"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["hidden"]));
                    track.AlbumHash = ((statsRow["album_date"] == DBNull.Value) ? DateTime.MinValue : ABO.VL(Convert.ToInt64(statsRow["album_date"])));
                    track.ArtistHash = ((statsRow["artist_date"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["artist_date"]));
                    track.GenreHash = ((statsRow["genre_hash"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["genre_hash"]));
                }
            }

            /// <summary>
            /// Maps a WUV kind to an LDO class. Two pairs share a target: OL and PL give LDO.BL,
            /// and LL and WL give LDO.WL. Any other value throws ArgumentException with an empty
            /// message, which ya lets propagate.
            /// </summary>
            private LDO I(WUV kind)
            {
                switch (kind)
                {
                    case WUV.I:
                        return LDO.Z;
                    case WUV.QL:
                        return LDO.QL;
                    case WUV.OL:
                    case WUV.PL:
                        return LDO.BL;
                    case WUV.LL:
                    case WUV.WL:
                        return LDO.WL;
                    case WUV.Z:
                        return LDO.DL;
                    case WUV.DL:
                        return LDO.LL;
                    case WUV.BL:
                        return LDO.VL;
                    case WUV.VL:
                        return LDO.OL;
                    default:
                        throw new ArgumentException(string.Empty);
                }
            }

            /// <summary>
            /// Lists database playlists. alternate=false runs ZLO.FL and true runs ZLO.DW. A query
            /// error yields an empty list, because xo catches it. An error building any single row
            /// propagates and discards the playlists already built.
            /// </summary>
            private List<FDO> yj(bool alternate)
            {
                List<FDO> playlists = new List<FDO>();
                string sql = (!alternate) ? ZLO.FL : ZLO.DW;
                // xo never returns null as written, but the null check also covers SelectRows
                // returning null inside xo.
                List<Dictionary<string, object>> rows = this.xo(sql);
                if (rows != null && rows.Count > 0)
                {
                    foreach (Dictionary<string, object> row in rows)
                    {
                        try
                        {
                            FDO playlist = this.yb(row);
                            playlists.Add(playlist);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
                return playlists;
            }

            /// <summary>
            /// Runs a query with the chapterColumns set. Any exception is logged along with the SQL
            /// text, and an empty list is returned, so callers cannot tell a failed query from one
            /// with no rows.
            /// </summary>
            private List<Dictionary<string, object>> xo(string sql)
            {
                List<Dictionary<string, object>> result;
                try
                {
                    result = QueryHelper.SelectRows(this.libraryDb, sql, this.chapterColumns);
                }
                catch (Exception ex)
                {
                    JKN.I(LVO.I("DatabaseItemException, SQL:{0}", sql), ex);
                    result = new List<Dictionary<string, object>>();
                }
                return result;
            }

            /// <summary>
            /// Builds a database-sourced playlist from one row. item_pid, has_video, container_pid,
            /// name_order and media_kind have no DBNull check and must hold numbers.
            /// </summary>
            private FDO yb(Dictionary<string, object> row)
            {
                // The creation time is read from disc_number through Convert.ToInt32 and then
                // widened to long, so a value outside the Int32 range throws here. Zero or DBNull
                // gives DateTime.MinValue.
                long createdValue = (row["disc_number"] == DBNull.Value) ? 0L : Convert.ToInt32(row["disc_number"]);
                DateTime createdAt = (createdValue != 0L) ? ABO.VL(createdValue) : DateTime.MinValue;
                string sampleRate = (row["sample_rate"] == DBNull.Value) ? string.Empty : row["sample_rate"].ToString();
                bool hasVideo = Convert.ToInt32(row["has_video"]) == 1;
                long itemPid = Convert.ToInt64(row["item_pid"]);
                string mediaUrl = (row["media_url"] == DBNull.Value) ? string.Empty : row["media_url"].ToString();
                bool isContained = false;
                // isContained is false only when container_item_pid is DBNull and has_video is not
                // 1. Example: container DBNull and has_video=1 gives true.
                if (row["container_item_pid"] == DBNull.Value && !hasVideo)
                {
                    isContained = false;
                }
                else
                {
                    isContained = true;
                }
                // The sixth argument is true when this row's item_pid equals the id returned by
                // xe().
                FDO playlist = new FDO(itemPid, mediaUrl, sampleRate, createdAt, isContained, this.xe() == itemPid, Convert.ToInt32(row["media_type"]), hasVideo, false);
                // IsHls is true only for a non-null video_hls equal to 1. DBNull or any other
                // number gives false.
                playlist.IsHls = ((row["video_hls"] != DBNull.Value && Convert.ToInt32(row["video_hls"]) == 1) ? true : false);
                long modifiedValue = (row["date_modified"] == DBNull.Value) ? 0L : Convert.ToInt32(row["date_modified"]);
                playlist.WL = ((modifiedValue != 0L) ? ABO.VL(modifiedValue) : DateTime.MinValue);
                playlist.NL = Convert.ToInt64(row["container_pid"]);
                playlist.NameOrder = Convert.ToInt32(row["name_order"]);
                playlist.MediaKind = Convert.ToInt32(row["media_kind"]);
                // A DBNull unk1527 falls back to BVO.I; otherwise APO.I converts the stored value.
                playlist.QL = ((row["unk1527"] == DBNull.Value) ? BVO.I : APO.I(row["unk1527"]));
                // Playlists built from a database row get IL = true, while those built from files
                // in I(FileInfo, FRX) get false.
                playlist.IL = true;
                return playlist;
            }

            /// <summary>
            /// Lists file-based playlists from the folder formed by joining resourceDirectory and
            /// createBookmarkTableSql. The folder must exist, or DirectoryInfo.GetFiles throws
            /// DirectoryNotFoundException.
            /// </summary>
            private List<FDO> xm()
            {
                List<FDO> playlists = new List<FDO>();
                string path = Path.Combine(this.resourceDirectory, this.createBookmarkTableSql);
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                // Only the top level is searched, for files with the .itdb extension, and the "PL"
                // prefix test below narrows them further.
                FileInfo[] files = directoryInfo.GetFiles("*.itdb", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo file = files[i];
                    if (file.Name.StartsWith("PL"))
                    {
                        // A file that fails to load or parse throws out of this loop, so one bad
                        // file stops the scan and the list is not returned.
                        FDO playlist = this.I(file);
                        if (playlist != null)
                        {
                            playlists.Add(playlist);
                        }
                    }
                }
                return playlists;
            }

            /// <summary>
            /// Loads one playlist file as XML, turns its OuterXml into a dictionary through VMX,
            /// and builds the playlist from that.
            /// </summary>
            private FDO I(FileInfo file)
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, XmlDocument does not fetch external DTDs or entities that the
                // file refers to, so loading touches only the file itself.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(file.FullName);
                FRX data = new VMX(xmlDocument.OuterXml).g_.ContentDict;
                FDO result = HLO.I(file, data);
                return result;
            }

            /// <summary>
            /// Builds a playlist from a parsed file. Fields that only the database has get fixed
            /// defaults: empty strings, false flags, MediaKind -1. Times come from the file:
            /// creation time as the created date, last write as WL.
            /// </summary>
            private static FDO I(FileInfo file, FRX data)
            {
                // item_pid and name are read with no fallback, so a file without them fails here
                // and stops the scan in xm.
                FDO playlist = new FDO(Convert.ToInt64(data["item_pid"]), data["name"].ToString(), string.Empty, file.CreationTimeUtc, false, false, 0, false, false);
                playlist.WL = file.LastWriteTimeUtc;
                // ContainerPid is FDO.NL (guess: WWO.HLO.cs's twin of this code sets NL to 0L where this
                // sets ContainerPid; FDO's XL, which the plan named, no twin sets).
                playlist.NL = 0L;
                playlist.DL = string.Empty;
                playlist.IsHls = false;
                playlist.MediaKind = -1;
                try
                {
                    // A name_order that is missing or not convertible makes NameOrder -1 instead
                    // of failing the file.
                    playlist.NameOrder = Convert.ToInt32(data["name_order"]);
                }
                catch
                {
                    playlist.NameOrder = -1;
                }
                playlist.IL = false;
                // File playlists always get QVO.I(10), while database playlists get their QL from
                // the unk1527 column in yb.
                playlist.QL = QVO.I(10);
                return playlist;
            }
        }

        /// <summary>
        /// The query texts WWO's library (HLO) runs, by the names its callers give them. The texts
        /// are in the hidden string table UBO at offsets that no file gives (WWO.QueriesAndRecords.cs's
        /// Sql1..Sql239 are another version's list, read by nothing, and do not match these names
        /// one to one), so each reads UBO by its name and fails plainly there.
        /// </summary>
        private partial class ZLO
        {
            /// <summary>
            /// Each property calls Hidden with its own name, so the NotSupportedException message
            /// names the exact text that was requested. Nothing is cached; every read calls Hidden
            /// again.
            /// </summary>
            public static string I { get { return ZLO.Hidden("I"); } }
            public static string Z { get { return ZLO.Hidden("Z"); } }
            public static string DL { get { return ZLO.Hidden("DL"); } }
            public static string LL { get { return ZLO.Hidden("LL"); } }
            public static string WL { get { return ZLO.Hidden("WL"); } }
            public static string QL { get { return ZLO.Hidden("QL"); } }
            public static string VL { get { return ZLO.Hidden("VL"); } }
            public static string OL { get { return ZLO.Hidden("OL"); } }
            public static string AL { get { return ZLO.Hidden("AL"); } }
            public static string TL { get { return ZLO.Hidden("TL"); } }
            public static string HL { get { return ZLO.Hidden("HL"); } }
            public static string ZL { get { return ZLO.Hidden("ZL"); } }
            /// <summary>
            /// This property is unrelated to the method GL in HLO: YL formats LocationKindId into
            /// it to look up the location kind text.
            /// </summary>
            public static string GL { get { return ZLO.Hidden("GL"); } }
            public static string YL { get { return ZLO.Hidden("YL"); } }
            public static string KL { get { return ZLO.Hidden("KL"); } }
            /// <summary>
            /// FL and DW are the two playlist queries yj chooses between by its alternate flag.
            /// </summary>
            public static string FL { get { return ZLO.Hidden("FL"); } }
            /// <summary>
            /// ya formats artwork_count into SL to look up the Artwork text.
            /// </summary>
            public static string SL { get { return ZLO.Hidden("SL"); } }
            /// <summary>
            /// GL formats the track's NL into NL and XL, and into PL for video tracks. IL and JL
            /// take the AlbumId instead.
            /// </summary>
            public static string NL { get { return ZLO.Hidden("NL"); } }
            public static string IL { get { return ZLO.Hidden("IL"); } }
            public static string JL { get { return ZLO.Hidden("JL"); } }
            public static string XL { get { return ZLO.Hidden("XL"); } }
            public static string PL { get { return ZLO.Hidden("PL"); } }
            public static string DW { get { return ZLO.Hidden("DW"); } }
            public static string LW { get { return ZLO.Hidden("LW"); } }
            public static string WW { get { return ZLO.Hidden("WW"); } }
            public static string QW { get { return ZLO.Hidden("QW"); } }
            public static string BW { get { return ZLO.Hidden("BW"); } }
            public static string OW { get { return ZLO.Hidden("OW"); } }
            public static string AW { get { return ZLO.Hidden("AW"); } }
            public static string GW { get { return ZLO.Hidden("GW"); } }
            public static string YW { get { return ZLO.Hidden("YW"); } }
            public static string KW { get { return ZLO.Hidden("KW"); } }
            public static string EW { get { return ZLO.Hidden("EW"); } }
            public static string UW { get { return ZLO.Hidden("UW"); } }
            public static string SW { get { return ZLO.Hidden("SW"); } }
            public static string NW { get { return ZLO.Hidden("NW"); } }
            public static string IW { get { return ZLO.Hidden("IW"); } }
            public static string JW { get { return ZLO.Hidden("JW"); } }
            public static string MW { get { return ZLO.Hidden("MW"); } }
            public static string RW { get { return ZLO.Hidden("RW"); } }
            public static string XW { get { return ZLO.Hidden("XW"); } }
            public static string PW { get { return ZLO.Hidden("PW"); } }
            public static string LQ { get { return ZLO.Hidden("LQ"); } }
            public static string WQ { get { return ZLO.Hidden("WQ"); } }
            public static string BQ { get { return ZLO.Hidden("BQ"); } }
            public static string VQ { get { return ZLO.Hidden("VQ"); } }
            public static string OQ { get { return ZLO.Hidden("OQ"); } }
            public static string AQ { get { return ZLO.Hidden("AQ"); } }
            public static string TQ { get { return ZLO.Hidden("TQ"); } }
            public static string ZQ { get { return ZLO.Hidden("ZQ"); } }
            public static string GQ { get { return ZLO.Hidden("GQ"); } }
            public static string YQ { get { return ZLO.Hidden("YQ"); } }
            public static string KQ { get { return ZLO.Hidden("KQ"); } }
            public static string FQ { get { return ZLO.Hidden("FQ"); } }
            public static string UQ { get { return ZLO.Hidden("UQ"); } }
            public static string CQ { get { return ZLO.Hidden("CQ"); } }
            public static string SQ { get { return ZLO.Hidden("SQ"); } }
            public static string NQ { get { return ZLO.Hidden("NQ"); } }
            public static string IQ { get { return ZLO.Hidden("IQ"); } }
            public static string JQ { get { return ZLO.Hidden("JQ"); } }
            public static string MQ { get { return ZLO.Hidden("MQ"); } }
            public static string RQ { get { return ZLO.Hidden("RQ"); } }
            public static string XQ { get { return ZLO.Hidden("XQ"); } }
            public static string PQ { get { return ZLO.Hidden("PQ"); } }
            public static string DB { get { return ZLO.Hidden("DB"); } }
            public static string LB { get { return ZLO.Hidden("LB"); } }
            public static string WB { get { return ZLO.Hidden("WB"); } }
            public static string QB { get { return ZLO.Hidden("QB"); } }
            public static string BB { get { return ZLO.Hidden("BB"); } }
            public static string VB { get { return ZLO.Hidden("VB"); } }
            public static string TB { get { return ZLO.Hidden("TB"); } }
            public static string HB { get { return ZLO.Hidden("HB"); } }
            public static string ZB { get { return ZLO.Hidden("ZB"); } }
            public static string GB { get { return ZLO.Hidden("GB"); } }
            public static string YB { get { return ZLO.Hidden("YB"); } }
            public static string KB { get { return ZLO.Hidden("KB"); } }
            public static string EB { get { return ZLO.Hidden("EB"); } }
            public static string FB { get { return ZLO.Hidden("FB"); } }
            public static string UB { get { return ZLO.Hidden("UB"); } }
            public static string CB { get { return ZLO.Hidden("CB"); } }
            public static string SB { get { return ZLO.Hidden("SB"); } }
            public static string NB { get { return ZLO.Hidden("NB"); } }
            public static string IB { get { return ZLO.Hidden("IB"); } }
            public static string JB { get { return ZLO.Hidden("JB"); } }
            public static string MB { get { return ZLO.Hidden("MB"); } }
            public static string RB { get { return ZLO.Hidden("RB"); } }
            public static string XB { get { return ZLO.Hidden("XB"); } }
            public static string PB { get { return ZLO.Hidden("PB"); } }
            public static string DV { get { return ZLO.Hidden("DV"); } }
            public static string LV { get { return ZLO.Hidden("LV"); } }
            public static string WV { get { return ZLO.Hidden("WV"); } }
            public static string QV { get { return ZLO.Hidden("QV"); } }
            public static string BV { get { return ZLO.Hidden("BV"); } }
            public static string VV { get { return ZLO.Hidden("VV"); } }
            public static string OV { get { return ZLO.Hidden("OV"); } }
            public static string AV { get { return ZLO.Hidden("AV"); } }
            public static string TV { get { return ZLO.Hidden("TV"); } }
            public static string HV { get { return ZLO.Hidden("HV"); } }
            public static string ZV { get { return ZLO.Hidden("ZV"); } }
            public static string GV { get { return ZLO.Hidden("GV"); } }
            public static string YV { get { return ZLO.Hidden("YV"); } }
            public static string KV { get { return ZLO.Hidden("KV"); } }
            public static string EV { get { return ZLO.Hidden("EV"); } }
            public static string UV { get { return ZLO.Hidden("UV"); } }
            public static string CV { get { return ZLO.Hidden("CV"); } }
            public static string SV { get { return ZLO.Hidden("SV"); } }
            public static string NV { get { return ZLO.Hidden("NV"); } }
            public static string JV { get { return ZLO.Hidden("JV"); } }
            public static string MV { get { return ZLO.Hidden("MV"); } }
            public static string RV { get { return ZLO.Hidden("RV"); } }
            public static string XV { get { return ZLO.Hidden("XV"); } }
            public static string PV { get { return ZLO.Hidden("PV"); } }
            public static string LO { get { return ZLO.Hidden("LO"); } }
            public static string WO { get { return ZLO.Hidden("WO"); } }
            public static string QO { get { return ZLO.Hidden("QO"); } }
            public static string BO { get { return ZLO.Hidden("BO"); } }
            public static string VO { get { return ZLO.Hidden("VO"); } }
            public static string OO { get { return ZLO.Hidden("OO"); } }
            public static string AO { get { return ZLO.Hidden("AO"); } }
            public static string TO { get { return ZLO.Hidden("TO"); } }
            public static string HO { get { return ZLO.Hidden("HO"); } }
            public static string ZO { get { return ZLO.Hidden("ZO"); } }
            public static string GO { get { return ZLO.Hidden("GO"); } }
            public static string YO { get { return ZLO.Hidden("YO"); } }
            public static string KO { get { return ZLO.Hidden("KO"); } }
            public static string EO { get { return ZLO.Hidden("EO"); } }
            public static string FO { get { return ZLO.Hidden("FO"); } }
            public static string UO { get { return ZLO.Hidden("UO"); } }
            public static string CO { get { return ZLO.Hidden("CO"); } }
            public static string SO { get { return ZLO.Hidden("SO"); } }
            public static string NO { get { return ZLO.Hidden("NO"); } }
            public static string IO { get { return ZLO.Hidden("IO"); } }
            public static string JO { get { return ZLO.Hidden("JO"); } }
            public static string MO { get { return ZLO.Hidden("MO"); } }
            public static string XO { get { return ZLO.Hidden("XO"); } }
            public static string PO { get { return ZLO.Hidden("PO"); } }
            public static string DS { get { return ZLO.Hidden("DS"); } }
            public static string LS { get { return ZLO.Hidden("LS"); } }
            public static string WS { get { return ZLO.Hidden("WS"); } }
            public static string QS { get { return ZLO.Hidden("QS"); } }
            public static string BS { get { return ZLO.Hidden("BS"); } }
            public static string VS { get { return ZLO.Hidden("VS"); } }
            public static string OS { get { return ZLO.Hidden("OS"); } }
            public static string AS { get { return ZLO.Hidden("AS"); } }
            public static string TS { get { return ZLO.Hidden("TS"); } }
            public static string HS { get { return ZLO.Hidden("HS"); } }
            public static string ZS { get { return ZLO.Hidden("ZS"); } }
            public static string GS { get { return ZLO.Hidden("GS"); } }
            public static string YS { get { return ZLO.Hidden("YS"); } }
            public static string KS { get { return ZLO.Hidden("KS"); } }
            public static string ES { get { return ZLO.Hidden("ES"); } }
            public static string FS { get { return ZLO.Hidden("FS"); } }
            public static string US { get { return ZLO.Hidden("US"); } }
            public static string CS { get { return ZLO.Hidden("CS"); } }
            public static string SS { get { return ZLO.Hidden("SS"); } }
            public static string NS { get { return ZLO.Hidden("NS"); } }
            public static string IS { get { return ZLO.Hidden("IS"); } }
            public static string JS { get { return ZLO.Hidden("JS"); } }
            public static string MS { get { return ZLO.Hidden("MS"); } }
            public static string RS { get { return ZLO.Hidden("RS"); } }
            public static string XS { get { return ZLO.Hidden("XS"); } }
            public static string PS { get { return ZLO.Hidden("PS"); } }
            public static string LN { get { return ZLO.Hidden("LN"); } }
            public static string WN { get { return ZLO.Hidden("WN"); } }
            public static string QN { get { return ZLO.Hidden("QN"); } }
            public static string BN { get { return ZLO.Hidden("BN"); } }
            public static string VN { get { return ZLO.Hidden("VN"); } }
            public static string ON { get { return ZLO.Hidden("ON"); } }
            public static string NN { get { return ZLO.Hidden("NN"); } }
            public static string IN { get { return ZLO.Hidden("IN"); } }
            public static string MN { get { return ZLO.Hidden("MN"); } }
            public static string RN { get { return ZLO.Hidden("RN"); } }
            public static string XN { get { return ZLO.Hidden("XN"); } }
            public static string PN { get { return ZLO.Hidden("PN"); } }
            public static string DX { get { return ZLO.Hidden("DX"); } }
            public static string LX { get { return ZLO.Hidden("LX"); } }
            public static string WX { get { return ZLO.Hidden("WX"); } }
            public static string QX { get { return ZLO.Hidden("QX"); } }
            public static string BX { get { return ZLO.Hidden("BX"); } }
            public static string VX { get { return ZLO.Hidden("VX"); } }
            public static string OX { get { return ZLO.Hidden("OX"); } }
            public static string AX { get { return ZLO.Hidden("AX"); } }
            public static string TX { get { return ZLO.Hidden("TX"); } }
            public static string HX { get { return ZLO.Hidden("HX"); } }
            public static string ZX { get { return ZLO.Hidden("ZX"); } }
            public static string GX { get { return ZLO.Hidden("GX"); } }
            public static string YX { get { return ZLO.Hidden("YX"); } }
            public static string KX { get { return ZLO.Hidden("KX"); } }
            public static string EX { get { return ZLO.Hidden("EX"); } }
            public static string FX { get { return ZLO.Hidden("FX"); } }
            public static string UX { get { return ZLO.Hidden("UX"); } }
            public static string CX { get { return ZLO.Hidden("CX"); } }
            public static string SX { get { return ZLO.Hidden("SX"); } }
            public static string NX { get { return ZLO.Hidden("NX"); } }
            public static string IX { get { return ZLO.Hidden("IX"); } }
            public static string JX { get { return ZLO.Hidden("JX"); } }
            public static string MX { get { return ZLO.Hidden("MX"); } }
            public static string RX { get { return ZLO.Hidden("RX"); } }
            public static string XX { get { return ZLO.Hidden("XX"); } }
            public static string PX { get { return ZLO.Hidden("PX"); } }
            public static string LP { get { return ZLO.Hidden("LP"); } }
            public static string WP { get { return ZLO.Hidden("WP"); } }
            public static string BP { get { return ZLO.Hidden("BP"); } }
            public static string VP { get { return ZLO.Hidden("VP"); } }
            public static string OP { get { return ZLO.Hidden("OP"); } }
            public static string AP { get { return ZLO.Hidden("AP"); } }
            public static string TP { get { return ZLO.Hidden("TP"); } }
            public static string HP { get { return ZLO.Hidden("HP"); } }
            public static string ZP { get { return ZLO.Hidden("ZP"); } }
            public static string GP { get { return ZLO.Hidden("GP"); } }
            public static string YP { get { return ZLO.Hidden("YP"); } }
            public static string EP { get { return ZLO.Hidden("EP"); } }
            public static string FP { get { return ZLO.Hidden("FP"); } }
            public static string UP { get { return ZLO.Hidden("UP"); } }
            public static string CP { get { return ZLO.Hidden("CP"); } }
            public static string SP { get { return ZLO.Hidden("SP"); } }
            public static string NP { get { return ZLO.Hidden("NP"); } }
            public static string IP { get { return ZLO.Hidden("IP"); } }
            public static string JP { get { return ZLO.Hidden("JP"); } }
            public static string MP { get { return ZLO.Hidden("MP"); } }
            public static string RP { get { return ZLO.Hidden("RP"); } }
            public static string PP { get { return ZLO.Hidden("PP"); } }

            /// <summary>
            /// Throws on every call, so no ZLO property ever returns a string. Its message carries
            /// the property name passed in.
            /// </summary>
            private static string Hidden(string name)
            {
                throw new NotSupportedException("hidden string table UBO: query text ZLO." + name + " (no file gives its offset)");
            }
        }
    }
}
