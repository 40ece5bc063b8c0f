using BV;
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
            public List<ULO> Items
            {
                get
                {
                    return this.mo;
                }
            }

            public List<DWO> Groups
            {
                get
                {
                    return this.mp;
                }
            }

            public List<long> DL
            {
                get
                {
                    return this.mq;
                }
            }

            public List<LWO> Entries
            {
                get
                {
                    return this.mr;
                }
            }

            public bool WL
            {
                get
                {
                    return this.mu;
                }
            }

            private static UDO xq(DeviceTrack item)
            {
                return item;
            }

            private static UDO xv(YLO item)
            {
                return item;
            }

            private static UDO yc(GLO item)
            {
                return item;
            }

            private static UDO yd(FLO item)
            {
                return item;
            }

            private static UDO yh(KLO item)
            {
                return item;
            }

            private static UDO yk(ELO item)
            {
                return item;
            }

            private static UDO xr(DeviceTrack item)
            {
                return item;
            }

            DeviceTrack ya(Dictionary<string, object> row)
            {
                try
                {
                    DeviceTrack track = new DeviceTrack();
                    track.ItemPid = Convert.ToInt64(row["item_pid"]);
                    if (row["album_artist"] == DBNull.Value)
                    {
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
                    // A missing genre_order is treated as the 0xFFFFFFFF sentinel, so the codec is
                    // read only when genre_order holds a real value; otherwise Codec is left
                    // empty.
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
                        // genre_order can hold values beyond the Int32 range (the sentinel itself
                        // is 4294967295); such a value is swallowed here and GenreOrder keeps
                        // whatever the new record started with rather than -1.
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
                    int isVideo = Convert.ToInt32(row["is_video"]);
                    int isMovie = Convert.ToInt32(row["is_movie"]);
                    int isPodcast = Convert.ToInt32(row["is_podcast"]);
                    // IsMovie is taken from is_audiobook, not is_movie; it splits each video and
                    // movie branch below and also marks the track as spoken content.
                    track.IsMovie = (Convert.ToInt32(row["is_audiobook"]) == 1);
                    int mediaType = Convert.ToInt32(row["media_type"]);
                    track.MediaType = mediaType;
                    // Order matters: is_video wins over is_movie, which wins over is_podcast, and
                    // only when none is set does the raw media_type become the kind. A row flagged
                    // both video and movie is classed by the video branch.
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
                                // The raw media_type is cast without a range check; a value with
                                // no matching case makes I(WUV) throw ArgumentException, which
                                // fails the whole row.
                                track.MediaKind = (WUV)mediaType;
                            }
                        }
                    }
                    // Must run after MediaKind is settled, since GL later compares KindText to
                    // decide whether to load video info.
                    track.KindText = this.I(track.MediaKind);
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
                    // The column key contains leading spaces and must match the stored column name
                    // exactly, spaces included.
                    track.GaplessResync = Convert.ToInt32(row["        gapless_resy"]);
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
                    track.BitRate = Convert.ToInt32(row["bit_rate"]);
                    track.Unknown284 = Convert.ToInt32(row["unk284"]);
                    track.Gain = Convert.ToDouble(row["volume_normalization_nominal_energy"]);
                    track.Credits = Convert.ToString(row["credits"]);
                    track.Grouping = Convert.ToString(row["work"]);
                    track.LeafTags.Add(DSV.Grouping, track.Grouping);
                    track.GeniusId = ((row["itunes_genius_id"] == DBNull.Value) ? 0L : Convert.ToInt64(row["itunes_genius_id"]));
                    // Podcasts, kind VL and anything flagged by is_audiobook are classed as
                    // spoken; everything else counts as music.
                    track.MediaClass = (((track.MediaKind == WUV.BL || track.MediaKind == WUV.VL || track.IsMovie) ? WDO.Spoken : WDO.Music));
                    long releaseTime = (row["release_datetime"] == DBNull.Value) ? 0L : Convert.ToInt64(row["release_datetime"]);
                    // A zero or missing timestamp maps to DateTime.MinValue instead of being
                    // converted, so MinValue means "no date" throughout this record.
                    track.ReleaseTime = ((releaseTime == 0L) ? DateTime.MinValue : ABO.VL(releaseTime));
                    long redownloadTime = (row["purchase_history_redownload_params"] == DBNull.Value) ? 0L : Convert.ToInt64(row["purchase_history_redownload_params"]);
                    track.PurchaseHistoryRedownload_Params = ((redownloadTime == 0L) ? DateTime.MinValue : ABO.VL(redownloadTime));
                    if (row["purchase_history_download_param_tail"] != DBNull.Value)
                    {
                        track.PurchaseHistoryDownload_Param_Tail = Convert.ToInt32(row["purchase_history_download_param_tail"]);
                    }
                    track.RestrictedToLocalLibrary = Convert.ToInt32(row["restricted_to_local_library_flag"]);
                    track.EqPresetIndex = Convert.ToInt32(row["eq_preset_index"]);
                    track.TrackType = Convert.ToInt32(row["track_type"]);
                    track.SortName = ((row["sort_name"] == DBNull.Value) ? string.Empty : row["sort_name"].ToString());
                    track.SortTitle = ((row["sort_title"] == DBNull.Value) ? string.Empty : row["sort_title"].ToString());
                    track.SortAlbum = ((row["sort_album"] == DBNull.Value) ? string.Empty : row["sort_album"].ToString());
                    // AlbumArtist is filled from album_artist_order, the same column that gives
                    // AlbumArtistOrder above, and Composer reuses the composer id column; both
                    // become the text form of those numbers.
                    track.AlbumArtist = ((row["album_artist_order"] == DBNull.Value) ? string.Empty : row["album_artist_order"].ToString());
                    track.Composer = ((row["composer"] == DBNull.Value) ? string.Empty : row["composer"].ToString());
                    track.LeafTags.Add(DSV.EpisodeNumber, ((row["episode_number"] == DBNull.Value) ? string.Empty : row["episode_number"].ToString()));
                    track.ContentRating = ((row["content_rating"] == DBNull.Value) ? 0 : Convert.ToInt32(row["content_rating"]));
                    int lyricsFlag = (row["lyrics_flag"] == DBNull.Value) ? 0 : Convert.ToInt32(row["lyrics_flag"]);
                    track.HasLyrics = (lyricsFlag == 1);
                    // -1 stands for a missing artwork_count; the tag is then added empty, so the
                    // Artwork key is always present.
                    int artworkCount = (row["artwork_count"] == DBNull.Value) ? (-1) : Convert.ToInt32(row["artwork_count"]);
                    if (artworkCount == -1)
                    {
                        track.LeafTags.Add(DSV.Artwork, string.Empty);
                    }
                    else
                    {
                        string artwork = Convert.ToString(this.ly.I(string.Format(ZLO.SL, artworkCount)));
                        track.LeafTags.Add(DSV.Artwork, artwork);
                    }
                    track.FairPlaySongID = ((row["remote_id"] == DBNull.Value) ? 0 : Convert.ToInt32(row["remote_id"]));
                    // Lookups in GL depend on ItemPid, AlbumId and KindText, so it has to run
                    // after all of them are set.
                    this.GL(track);
                    return track;
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the stack trace to this line; one bad row
                    // aborts the caller.
                    throw ex;
                }
            }

            /// <summary>
            /// Fills the fields that come from separate queries keyed by the track's item and album
            /// ids. The info and detail queries are used only when they return exactly one row;
            /// zero or several rows leave those fields unset.
            /// </summary>
            private void GL(DeviceTrack track)
            {
                if (track.KindText == LDO.WL)
                {
                    string videoInfo = Convert.ToString(this.ly.I(string.Format(ZLO.PL, track.ItemPid)));
                    track.LeafTags.Add(DSV.VideoInfo, videoInfo);
                }
                track.AlbumTitle = Convert.ToString(this.ly.I(string.Format(ZLO.IL, track.AlbumId)));
                track.AlbumInfo = QWO.I(this.ly, string.Format(ZLO.JL, track.AlbumId), string.Empty, true);
                string sql = string.Format(ZLO.XL, track.ItemPid);
                List<Dictionary<string, object>> infoRows = QWO.I(this.ly, sql, this.ms);
                if (infoRows != null && infoRows.Count == 1)
                {
                    Dictionary<string, object> info = infoRows[0];
                    track.ArtistItemPid = ((info["artist_pid"] == DBNull.Value) ? 0 : Convert.ToInt32(info["artist_pid"]));
                    track.LeafTags.Add(DSV.Genre, ((info["genre"] == DBNull.Value) ? string.Empty : info["genre"].ToString()));
                    track.LeafTags.Add(DSV.SeasonNumber, ((info["season_number"] == DBNull.Value) ? string.Empty : info["season_number"].ToString()));
                    track.LeafTags.Add(DSV.VideoQuality, ((info["video_quality_info"] == DBNull.Value) ? string.Empty : info["video_quality_info"].ToString()));
                    int width = (info["item_width"] == DBNull.Value) ? 0 : Convert.ToInt32(info["item_width"]);
                    int height = (info["item_height"] == DBNull.Value) ? 0 : Convert.ToInt32(info["item_height"]);
                    // A missing width or height becomes 0, so an audio track gets Size(0, 0).
                    track._Size = new Size(width, height);
                }
                string detailSql = string.Format(ZLO.NL, track.ItemPid);
                List<Dictionary<string, object>> detailRows = QWO.I(this.ly, detailSql, this.mt);
                if (detailRows != null && detailRows.Count == 1)
                {
                    Dictionary<string, object> detail = detailRows[0];
                    track.LeafTags.Add(DSV.TrackArtist, ((detail["track_artist_pid"] == DBNull.Value) ? string.Empty : detail["track_artist_pid"].ToString()));
                    long releaseDateHash = (detail["release_date_md5"] == DBNull.Value) ? 0L : Convert.ToInt64(detail["release_date_md5"]);
                    // This column is read as an integer timestamp and turned into a date the same
                    // way as the other date columns; 0 maps to DateTime.MinValue.
                    track.ReleaseDateHash = ((releaseDateHash == 0L) ? DateTime.MinValue : ABO.VL(releaseDateHash));
                }
            }

            /// <summary>
            /// Either row may be null and its fields are then left untouched. The location kind tag
            /// is looked up inside the stats block but uses LocationKindId from the location row,
            /// so with no location row it looks up the default id.
            /// </summary>
            private void YL(DeviceTrack track, Dictionary<string, object> locationRow, Dictionary<string, object> statsRow)
            {
                if (locationRow != null)
                {
                    string localUrl = locationRow["local_url"].ToString();
                    track.Location = locationRow["location"].ToString();
                    // Forward slashes from the device path are turned into the host separator so
                    // the result can be used with local file APIs.
                    track.LocalPath = KEN.I(this.lx, localUrl, track.Location).Replace('/', Path.DirectorySeparatorChar);
                    track.FileSize = ((locationRow["file_size"] == DBNull.Value) ? 0L : Convert.ToInt64(locationRow["file_size"]));
                    track.FileModifiedAt = ((locationRow["date_modified"] == DBNull.Value) ? DateTime.MinValue : ABO.VL(Convert.ToInt64(locationRow["date_modified"])));
                    track.LocationKindId = Convert.ToInt32(locationRow["location_kind_id"]);
                }
                if (statsRow != null)
                {
                    track.ExcludeFromShuffle = Convert.ToInt32(statsRow["exclude_from_shuffle"]);
                    long lastAccessed = Convert.ToInt64(statsRow["last_accessed_date"]);
                    // Unlike the other dates, last_accessed_date has no DBNull check; a null value
                    // makes Convert.ToInt64 throw.
                    track.LastAccessedAt = ABO.VL(lastAccessed);
                    track.MarkRemoved = Convert.ToInt32(statsRow["mark_removed"]);
                    track.LeafTags.Add(DSV.LocationKind, Convert.ToString(this.ly.I(string.Format(ZLO.GL, track.LocationKindId))));
                    track.Hidden = ((statsRow["hidden"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["hidden"]));
                    track.AlbumHash = ((statsRow["album_date"] == DBNull.Value) ? DateTime.MinValue : ABO.VL(Convert.ToInt64(statsRow["album_date"])));
                    track.ArtistHash = ((statsRow["artist_date"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["artist_date"]));
                    track.GenreHash = ((statsRow["genre_hash"] == DBNull.Value) ? 0 : Convert.ToInt32(statsRow["genre_hash"]));
                }
            }

            /// <summary>
            /// Maps a media kind to its display kind. Pairs of kinds share one result, e.g. OL and
            /// PL both give LDO.BL. Any kind not listed throws.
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
            /// alternate selects which of two playlist queries is run. A failed query yields an
            /// empty list, not an exception, because xo catches it.
            /// </summary>
            private List<FDO> yj(bool alternate)
            {
                List<FDO> playlists = new List<FDO>();
                string sql = (!alternate) ? ZLO.FL : ZLO.DW;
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
            /// Query failures are logged with the SQL text and turned into an empty list, so
            /// callers cannot tell a failed query from one that found no rows.
            /// </summary>
            private List<Dictionary<string, object>> xo(string sql)
            {
                List<Dictionary<string, object>> result;
                try
                {
                    result = QWO.I(this.ly, sql, this.mh);
                }
                catch (Exception ex)
                {
                    JKN.I(LVO.I("DatabaseItemException, SQL:{0}", sql), ex);
                    result = new List<Dictionary<string, object>>();
                }
                return result;
            }

            /// <summary>
            /// Playlist rows reuse the track column names: disc_number holds the creation time and
            /// sample_rate a text value passed to the constructor.
            /// </summary>
            private FDO yb(Dictionary<string, object> row)
            {
                // The value is converted with ToInt32 before widening, so a stored time beyond the
                // Int32 range throws OverflowException here; date_modified below behaves the same.
                long createdValue = (row["disc_number"] == DBNull.Value) ? 0L : Convert.ToInt32(row["disc_number"]);
                DateTime createdAt = (createdValue != 0L) ? ABO.VL(createdValue) : DateTime.MinValue;
                string sampleRate = (row["sample_rate"] == DBNull.Value) ? string.Empty : row["sample_rate"].ToString();
                bool hasVideo = Convert.ToInt32(row["has_video"]) == 1;
                long itemPid = Convert.ToInt64(row["item_pid"]);
                string mediaUrl = (row["media_url"] == DBNull.Value) ? string.Empty : row["media_url"].ToString();
                bool isContained = false;
                // A playlist counts as contained when it has a container item or has video; only a
                // row with neither is not contained.
                if (row["container_item_pid"] == DBNull.Value && !hasVideo)
                {
                    isContained = false;
                }
                else
                {
                    isContained = true;
                }
                // The sixth argument is true only for the playlist whose pid equals the one xe()
                // returns.
                FDO playlist = new FDO(itemPid, mediaUrl, sampleRate, createdAt, isContained, this.xe() == itemPid, Convert.ToInt32(row["media_type"]), hasVideo, false);
                playlist.IsHls = ((row["video_hls"] != DBNull.Value && Convert.ToInt32(row["video_hls"]) == 1) ? true : false);
                long modifiedValue = (row["date_modified"] == DBNull.Value) ? 0L : Convert.ToInt32(row["date_modified"]);
                playlist.DateModified = ((modifiedValue != 0L) ? ABO.VL(modifiedValue) : DateTime.MinValue);
                playlist.ContainerPid = Convert.ToInt64(row["container_pid"]);
                playlist.NameOrder = Convert.ToInt32(row["name_order"]);
                playlist.MediaKind = Convert.ToInt32(row["media_kind"]);
                playlist.PlaylistType = ((row["unk1527"] == DBNull.Value) ? BVO.I : APO.I(row["unk1527"]));
                playlist.IsDatabasePlaylist = true;
                return playlist;
            }

            /// <summary>
            /// Only top-level files named PL*.itdb in the playlist folder are read. StartsWith
            /// without a comparison type uses the current culture and is case-sensitive.
            /// </summary>
            private List<FDO> xm()
            {
                List<FDO> playlists = new List<FDO>();
                string path = Path.Combine(this.lx, this.md);
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                FileInfo[] files = directoryInfo.GetFiles("*.itdb", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo file = files[i];
                    if (file.Name.StartsWith("PL"))
                    {
                        FDO playlist = this.I(file);
                        if (playlist != null)
                        {
                            playlists.Add(playlist);
                        }
                    }
                }
                return playlists;
            }

            private FDO I(FileInfo file)
            {
                XmlDocument xmlDocument = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external entities or DTDs
                // named inside the device file.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(file.FullName);
                FRX data = new FRX(xmlDocument);
                FDO result = HLO.I(file, data);
                return result;
            }

            /// <summary>
            /// File-based playlists have no database columns, so the file's creation and last-write
            /// times stand in for the dates and fixed defaults fill the rest.
            /// </summary>
            private static FDO I(FileInfo file, FRX data)
            {
                FDO playlist = new FDO(Convert.ToInt64(data["item_pid"]), data["name"].ToString(), string.Empty, file.CreationTimeUtc, false, false, 0, false, false);
                playlist.DateModified = file.LastWriteTimeUtc;
                playlist.ContainerPid = 0L;
                playlist.Description = string.Empty;
                playlist.IsHls = false;
                playlist.MediaKind = -1;
                // A missing or non-numeric name_order falls back to -1 rather than failing the
                // whole playlist; item_pid and name get no such fallback.
                try
                {
                    playlist.NameOrder = Convert.ToInt32(data["name_order"]);
                }
                catch
                {
                    playlist.NameOrder = -1;
                }
                playlist.IsDatabasePlaylist = false;
                playlist.PlaylistType = QVO.I(10);
                return playlist;
            }
        }

        private partial class ZLO
        {
        }
    }
}
