/*
 * Imports one media file from a seekable stream into a DeviceTrack. It reads tags with the
 * meta-tag library and queries a remote media-info service when the tags can't be read or the file
 * is flagged as a movie. It fills the track's fields, gives the track a random storage location
 * that is unique within the caller's usedLocations list, creates that location's directory, and
 * extracts artwork. Every read saves the stream position and restores it afterwards, so each
 * reader starts from the caller's position. FillMetadata must run before LoadArtwork, because
 * LoadArtwork decides on a thumbnail from the flags in item.LW that FillMetadata sets.
 */
using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Text;
using Syromex.Multimedia;
using System.Collections;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using Microsoft.Win32;
using Syromex.Multimedia.MetaTags;
using System.Threading;

namespace A {


    

    /// <summary>Methods to retrieve device information</summary>
    internal static partial class CCV
    {
        /// <summary>
        /// Returns true when either the tag reader or the remote service produced data, after
        /// filling item and reserving its location. It returns false, leaving item unchanged, when
        /// neither did. The stream must support seeking and Length. The usedLocations list is
        /// shared across calls and grows by one entry on each successful import.
        /// </summary>
        public static bool I(DeviceTrack item, string filePath, System.IO.Stream stream, LDO kind, string rootPath, List<string> usedLocations, out Bitmap artwork)
        {
            Stopwatch stopwatch = new Stopwatch();
            MediaFileHelper.TraceElapsed(stopwatch);
            artwork = null;
 
            // The position is saved because opening the meta file may advance the stream.
            // Restoring it gives the remote reader the same starting point.
            long position = stream.Position;
            AbstractMetaFile metaFile = MediaFileHelper.OpenMetaFile(filePath, stream);
            stream.Position = position;

            // mediaInfo starts as GVO.I and is replaced only when the remote query returns data.
            XJR mediaInfo = GVO.I;
            // The remote service is asked only when tag parsing failed, or when the Movie bit is
            // present in the parsed media types.
            if ((null == metaFile) || (Syromex.Multimedia.MetaTags.MediaTypes.Movie == (metaFile.Properties.MediaTypes & Syromex.Multimedia.MetaTags.MediaTypes.Movie)))
            {
                IRemoteMediaInfo remoteInfo = ZVO.I;
                try
                {
                    remoteInfo = ESR.I();
                    XJR info = remoteInfo.GetMediaInfo(filePath, new LTW(stream, filePath, false), SafeModeFlags.None, (FAR.ReadWMAAttributes | FAR.ReadVideoFirstFrame));
                    if (null != info)
                    {
                        mediaInfo = new MediaInfo(info);
                        XJW.I(info);
                    }
                }
                catch (Exception ex)
                {
                    // A remote failure is logged at error level with its stack trace, and the
                    // import goes on with whatever the tag reader gave.
                    JKN.I(string.Format(UBO.I(492), ex.StackTrace), MKN.Error);
                }
                finally
                {
                    // This runs on success and on failure, so the stream always returns to its
                    // saved position before metadata and artwork are read.
                    stream.Position = position;
                    XJW.I(remoteInfo);
                }
            }

            MediaFileHelper.TraceElapsed(stopwatch, UBO.I(547) + Path.GetFileName(filePath));
            MediaFileHelper.TraceElapsed(stopwatch);

            if ((null != metaFile) || (null != mediaInfo))
            {
                // The size is the whole stream's length, not the bytes left after the saved
                // position.
                item.FileSize = stream.Length;
                // Metadata is filled first because LoadArtwork reads item.LW, which FillMetadata
                // sets.
                FillMetadata(item, filePath, metaFile, mediaInfo, kind);
                item.BaseLocationId = 1;
                // GenerateLocation also records the new location in usedLocations, so later calls
                // in the same batch can't reuse it.
                item.Location = GenerateLocation(Path.GetExtension(filePath), usedLocations);
                // Any '/' in the combined path is turned into the platform separator, so TL is a
                // local file path under rootPath.
                item.TL = Path.Combine(rootPath, UBO.I(558) + item.Location).Replace('/', Path.DirectorySeparatorChar);

                // The parent directory is created before the method returns. CreateDirectory also
                // creates any missing intermediate folders.
                string tempPath = Path.GetDirectoryName(item.TL);
                if (false == Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                try
                {
                    // Artwork is optional. A failure here is logged, artwork stays null, and the
                    // import still counts as successful.
                    artwork = LoadArtwork(metaFile, filePath, stream, item.LW);
                }
                catch (Exception ex)
                {
                    JKN.I(string.Format(UBO.I(597), ex.StackTrace), MKN.Error);
                }
                MediaFileHelper.TraceElapsed(stopwatch, UBO.I(648));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers the first embedded tag picture. It falls back to a remote thumbnail only when no
        /// picture was decoded and the WDO.Z bit is clear in mediaFlags. It returns null when
        /// neither source yields an image.
        /// </summary>
        private static Bitmap LoadArtwork(AbstractMetaFile metaFile, string filePath, System.IO.Stream stream, WDO mediaFlags)
        {
            Bitmap artwork = null;

            if (null != metaFile)
            {
                if (0 < metaFile.Tag.Pictures.Length)
                {
                    IPicture picture = metaFile.Tag.Pictures[0];
                    byte[] data = picture.Data.Data;
                    if (null != data)
                    {
                        if (0 < data.Length)
                        {
                            // Image.FromStream needs its source stream to stay open while the
                            // image is in use. Copying into a new Bitmap lets both the
                            // MemoryStream and the Image be disposed here.
                            using (MemoryStream ms = new MemoryStream(data))
                            {
                                using (Image img = Image.FromStream(ms))
                                {
                                    artwork = new Bitmap(img);
                                }
                            }
                        }
                    }
                }
            }

            {
                IRemoteMediaInfo remoteManager = ZVO.I;
                {
                    long position = stream.Position;
                    try
                    {
                        // The thumbnail reader is given the stream from its start. The finally
                        // block then puts back the caller's position.
                        stream.Position = 0;
                        remoteManager = ESR.I();
                        if ((null == artwork) && (WDO.Z != (mediaFlags & WDO.Z)))
                        {
                            double frameWidth = 0.0;
                            // A 480 by 240 thumbnail is requested with the same read flags as the
                            // metadata query.
                            ONR thumbnail = remoteManager.GetThumbnail(filePath, new LTW(stream, filePath, false), 480, 240, (FAR.ReadWMAAttributes | FAR.ReadVideoFirstFrame), ref frameWidth);
                            if (null != thumbnail)
                            {
                                // The converted bitmap is copied so the returned artwork doesn't
                                // depend on the temporary one that the using block disposes.
                                using (Bitmap thumbnailBitmap = PNR.kr(PNR.I(PNR.I(thumbnail))))
                                {
                                    artwork = new Bitmap(thumbnailBitmap);
                                }
                                XJW.I(thumbnail);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        JKN.I(string.Format(UBO.I(492), ex.StackTrace), MKN.Error);
                    }
                    finally
                    {
                        stream.Position = position;
                        XJW.I(remoteManager);
                    }
                }
            }
            return artwork;
        }

        /// <summary>
        /// Builds a folder from two random digits and a file name from four random capital letters
        /// plus the extension. It joins them with the UBO.I(670) separator and retries until the
        /// result is not in usedLocations. For example, digits 3 and 7 with letters KQZA and ".mp3"
        /// give the folder formatted from 3 and 7, the separator, and "KQZA.mp3". Each extension
        /// has 100 folder choices times 26^4 names.
        /// </summary>
        private static string GenerateLocation(string extension, List<string> usedLocations)
        {
            bool exists = true;
            string location = string.Empty;

            while (exists)
            {
                Guid seed = Guid.NewGuid();
                // Each Random is seeded from a fresh Guid's hash, so instances created in quick
                // succession get different seeds.
                Random random = new Random(seed.GetHashCode());
                string folder = string.Format(UBO.I(655), random.Next(0, 10), random.Next(0, 10));
                string fileName = RandomLetters() + extension;
                location = folder + UBO.I(670) + fileName;
                // The accepted location is added only after the loop, so a duplicate is never
                // recorded twice.
                exists = usedLocations.Contains(location);
            }

            usedLocations.Add(location);

            return location;
        }

        /// <summary>
        /// Random.Next's upper bound is exclusive, so 65..90 maps to 'A'..'Z'. The result always
        /// has exactly four letters.
        /// </summary>
        private static string RandomLetters()
        {
            string letters = string.Empty;

            Random random = new Random(Guid.NewGuid().GetHashCode());

            for (int i = 0; i < 4; i++)
            {
                int num = random.Next(65, 91);

                letters += ((char)num).ToString();
            }

            return letters;
        }

        /// <summary>
        /// Fills item from the tag data, then from the remote media info, whose stream data
        /// overrides duration and flags. Any exception is logged and swallowed, so item keeps
        /// whatever was assigned before the failure, and the caller still reports success.
        /// </summary>
        private static void FillMetadata(DeviceTrack item, string filePath, AbstractMetaFile metaFile, XJR mediaInfo, LDO kind)
        {
            try
            {
                item.DI = kind;
                // The file name without extension is the default title and sort name, used when
                // the tags give no title.
                item.IB = Path.GetFileNameWithoutExtension(filePath);
                item.SortName = item.IB;

                if (LDO.BL == item.DI || LDO.WL == item.DI)
                {
                    item.TU = item.WI = item.IB;
                }
                // LW starts as WDO.Z. The tag branch replaces it, and a non-null mediaInfo resets
                // it again below.
                item.LW = WDO.Z;
                if (null != metaFile)
                {
                    item.SK = metaFile.Properties.AudioBitrate;
                    item.VK = metaFile.Properties.AudioSampleRate;

                    item.WI = metaFile.Tag.Album;
                    item.TU = metaFile.Tag.AlbumSort;
                    // An empty tag title keeps the file-name title. The sort name falls back to
                    // the title when TitleSort is empty.
                    if (!string.IsNullOrEmpty(metaFile.Tag.Title))
                    {
                        item.IB = metaFile.Tag.Title;
                        string sortName = metaFile.Tag.TitleSort;
                        if (!string.IsNullOrEmpty(sortName))
                        {
                            item.SortName = sortName;
                        }
                        else
                        {
                            item.SortName = item.IB;
                        }
                    }
                    // Each multi-value tag is joined into one string. A null or empty array gives
                    // null.
                    item.RK = JoinNames(metaFile.Tag.AlbumArtists);
                    item.AlbumArtistSort = JoinNames(metaFile.Tag.AlbumArtistsSort);
                    item.LI = JoinNames(metaFile.Tag.Performers);
                    item.ArtistSort = JoinNames(metaFile.Tag.PerformersSort);

                    // For every kind except OL, sort fields fall back to their display names. The
                    // virtual artist pair is chosen from whichever of RK and LI is present. For
                    // example, RK empty and LI "X" sets both virtual artists to "X". Both empty
                    // gives AVO.I.
                    if (LDO.OL != item.DI)
                    {
                        if (string.IsNullOrEmpty(item.ArtistSort))
                        {
                            if (!string.IsNullOrEmpty(item.LI))
                            {
                                item.ArtistSort = item.LI;
                            }
                        }

                        if (string.IsNullOrEmpty(item.AlbumArtistSort))
                        {
                            if (!string.IsNullOrEmpty(item.RK))
                            {
                                item.AlbumArtistSort = item.RK;
                            }
                        }
                        if (string.IsNullOrEmpty(item.RK) && (!string.IsNullOrEmpty(item.LI)))
                        {
                            item.VirtualAlbumArtist = item.LI;
                            item.VirtualArtist = item.LI;
                        }
                        else if (!string.IsNullOrEmpty(item.RK) && string.IsNullOrEmpty(item.LI))
                        {
                            item.VirtualArtist = item.RK;
                            item.VirtualAlbumArtist = item.RK;
                        }
                        else if (!string.IsNullOrEmpty(item.RK) && !string.IsNullOrEmpty(item.LI))
                        {
                            item.VirtualAlbumArtist = item.RK;
                            item.VirtualArtist = item.LI;
                        }
                        else if (string.IsNullOrEmpty(item.RK) && string.IsNullOrEmpty(item.LI))
                        {
                            item.VirtualArtist = item.VirtualAlbumArtist = AVO.I;
                        }

                        if (!string.IsNullOrEmpty(item.ArtistSort))
                        {
                            item.VirtualSortArtist = item.ArtistSort;
                        }
                        else
                        {
                            item.VirtualSortArtist = item.VirtualArtist;
                        }
                        if (!string.IsNullOrEmpty(item.AlbumArtistSort))
                        {
                            item.VirtualSortAlbumArtist = item.AlbumArtistSort;
                        }
                        else
                        {
                            item.VirtualSortAlbumArtist = item.VirtualAlbumArtist;
                        }
                    }
                    else
                    {
                        // For OL, a missing LI takes the title. AlbumArtistSort is copied from RK
                        // even when RK is empty, while the virtual album-artist sort then uses
                        // VirtualAlbumArtist.
                        if (string.IsNullOrEmpty(item.LI))
                        {
                            item.LI = item.IB;
                        }
                        if (string.IsNullOrEmpty(item.ArtistSort))
                        {
                            item.ArtistSort = item.LI;
                        }

                        item.VirtualArtist = item.LI;
                        item.VirtualSortArtist = item.ArtistSort;

                        if (string.IsNullOrEmpty(item.RK))
                        {
                            item.VirtualAlbumArtist = item.LI;
                        }
                        else
                        {
                            item.VirtualAlbumArtist = item.RK;
                        }
                        if (string.IsNullOrEmpty(item.AlbumArtistSort))
                        {
                            item.AlbumArtistSort = item.RK;
                            item.VirtualSortAlbumArtist = item.VirtualAlbumArtist;
                        }
                        else
                        {
                            item.VirtualSortAlbumArtist = item.AlbumArtistSort;
                        }
                    }

                    item.Comment = metaFile.Tag.Comment;
                    item.WK = (int)metaFile.Tag.DiscCount;
                    item.MK = metaFile.Tag.FirstComposer;
                    item.ComposerSort = metaFile.Tag.FirstComposerSort;
                    // ComposerSort falls back to the composer only when a composer exists.
                    if (!string.IsNullOrEmpty(item.MK))
                    {
                        if (string.IsNullOrEmpty(item.ComposerSort))
                        {
                            item.ComposerSort = item.MK;
                        }
                    }

                    // The local time of this import is stored.
                    item.QW = DateTime.Now;
                    item.BT = metaFile.Properties.Description;
                    // This duration in milliseconds comes from the tags and is overwritten by
                    // mediaInfo.Length * 1000 when the remote info has streams.
                    item.FN = metaFile.Properties.Duration.TotalMilliseconds;

                    // Album and album sort mirror each other when only one is set. When both are
                    // empty, the title fills them only for kinds BL and WL.
                    if (!string.IsNullOrEmpty(item.WI) && string.IsNullOrEmpty(item.TU))
                    {
                        item.TU = item.WI;
                    }
                    else if (string.IsNullOrEmpty(item.WI) && !string.IsNullOrEmpty(item.TU))
                    {
                        item.WI = item.TU;
                    }
                    else if (string.IsNullOrEmpty(item.WI) && string.IsNullOrEmpty(item.TU))
                    {
                        if (LDO.BL == item.DI || LDO.WL == item.DI)
                        {
                            item.TU = item.WI = item.IB;
                        }
                    }

                    item.TK = (int)metaFile.Tag.DiscCount;
                    item.AK = (int)metaFile.Tag.Disc;
                    item.QI = metaFile.Tag.FirstGenre;
                    item.Grouping = metaFile.Tag.Grouping;
                    item.NK = (int)metaFile.Tag.TrackCount;
                    item.XK = (int)metaFile.Tag.Track;
                    item.BI = (int)metaFile.Tag.Year;
                    // Tag-derived flags start from WDO.I, and the Movie and Audio media-type bits
                    // add DL and Z respectively.
                    item.LW = WDO.I;
                    if (Syromex.Multimedia.MetaTags.MediaTypes.Movie == (metaFile.Properties.MediaTypes & Syromex.Multimedia.MetaTags.MediaTypes.Movie))
                    {
                        item.LW |= WDO.DL;
                    }
                    if (Syromex.Multimedia.MetaTags.MediaTypes.Audio == (metaFile.Properties.MediaTypes & Syromex.Multimedia.MetaTags.MediaTypes.Audio))
                    {
                        item.LW |= WDO.Z;
                    }

                    // The iPod tag is preferred, with the QuickTime tag as fallback. Without
                    // either, AU, UE and IK are left as they were.
                    MetaTag tag = metaFile.GetTag(TagTypes.iPod);
                    if (null == tag)
                    {
                        tag = metaFile.GetTag(TagTypes.QuickTime);
                    }
                    if (null != tag)
                    {
                        ((BDO)item).AU = tag.FeedUrl;
                        item.UE = tag.ReleaseDate;
                        item.IK = tag.PurchaseDate;
                    }
                }

                if (null != mediaInfo)
                {
                    // Remote info discards the tag-derived flags. DL is added back only when a
                    // video stream with dimensions is found.
                    item.LW = WDO.Z;

                    if (0 < mediaInfo.OL.I)
                    {
                        item.FN = mediaInfo.Length * 1000;
                        IJR streamInfo = mediaInfo.OL[0];
                        if (null != streamInfo)
                        {
                            if (null != streamInfo.AudioStreams)
                            {
                                if (0 < ((RJR)streamInfo.AudioStreams).I)
                                {
                                    ZJR audioStream = streamInfo.AudioStreams[0];
                                    if (null != audioStream)
                                    {
                                        item.VK = audioStream.SampleRate;
                                    }
                                }
                            }

                            if (null != streamInfo.VideoStreams)
                            {
                                if (0 < ((RJR)streamInfo.VideoStreams).I)
                                {
                                    HJR videoStream = streamInfo.VideoStreams[0];
                                    if (null != videoStream)
                                    {
                                        // The video dimensions are stored both as a Size and as
                                        // separate width and height, and the DL bit marks the
                                        // track as video.
                                        item.UN = new Size(videoStream.Width, videoStream.Height);
                                        item.VideWidth = videoStream.Width;
                                        item.VideoHeight = videoStream.Height;
                                        item.LW |= WDO.DL;
                                    }
                                }
                            }
                        }
                    }
                }

                // IsMovie needs both the DL flag and kind LL. A video file imported under another
                // kind is not a movie.
                if (WDO.DL == (item.LW & WDO.DL) && LDO.LL == kind)
                {
                    item.IsMovie = true;
                }
                else
                {
                    item.IsMovie = false;
                }

                // GetMediaKind throws for some kind and flag combinations. The outer catch then
                // logs it and MediaKind keeps its previous value.
                item.MediaKind = GetMediaKind(kind, item.LW);
            }
            catch (Exception ex)
            {
                JKN.I(ex);
            }
        }

        /// <summary>
        /// Maps the requested kind plus the detected flags to a media kind. Kinds VL, DL and QL
        /// throw when their required flag is missing. Kinds WL and BL pick a video variant only
        /// when the video flag WDO.DL is set. Kinds SL and LL give WUV.DL. Unknown kinds throw.
        /// </summary>
        private static WUV GetMediaKind(LDO kind, WDO flags)
        {
            switch (kind)
            {
                case LDO.VL:
                    if (0 != (flags & WDO.DL))
                    {
                        return WUV.BL;
                    }
                    throw new ArgumentException(kind.ToString() + flags.ToString());
                // OL maps to WUV.VL whatever the flags are.
                case LDO.OL:
                    return WUV.VL;
                case LDO.DL:
                    if (0 != (flags & WDO.Z))
                    {
                        return WUV.Z;
                    }
                    throw new ArgumentException(kind.ToString() + flags.ToString());
                case LDO.WL:
                    // For example, kind WL with flags containing DL returns WUV.WL, and without DL
                    // returns WUV.LL.
                    if (WDO.DL == (flags & WDO.DL))
                    {
                        return WUV.WL;
                    }
                    return WUV.LL;
                case LDO.BL:
                    if (WDO.DL == (flags & WDO.DL))
                    {
                        return WUV.PL;
                    }
                    return WUV.OL;
                case LDO.QL:
                    if (0 != (flags & WDO.Z))
                    {
                        return WUV.QL;
                    }
                    throw new ArgumentException(kind.ToString() + flags.ToString());
                case LDO.SL:
                case LDO.LL:
                    break;
                default:
                    throw new ArgumentException(JVO.I(UBO.I(673), flags));
            }
            // Only SL and LL reach this point through the break.
            return WUV.DL;
        }

        /// <summary>
        /// Joins the non-empty names with the UBO.I(670) separator, skipping empty entries without
        /// doubling the separator. For example, ["a", "", "b"] gives "a" then, at the last index,
        /// the separator and "b". ["a", "b"] gives "a" plus the separator at index 0, then "b"
        /// appended as is because joined already ends with the separator. An array whose entries
        /// are all empty returns an empty string.
        /// </summary>
        private static string JoinNames(string[] names)
        {
            if (null != names)
            {
                if (0 != names.Length)
                {
                    string joined = string.Empty;
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(names[i]))
                        {
                            // The separator is appended early only when the next entry is
                            // non-empty. Otherwise the separator is added before this name if
                            // joined doesn't already end with one.
                            if (i + 1 < names.Length && (!string.IsNullOrEmpty(names[i + 1])))
                            {
                                joined += names[i] + UBO.I(670);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(joined))
                                {
                                    joined += names[i];
                                }
                                else if (joined.EndsWith(UBO.I(670)))
                                {
                                    joined += names[i];
                                }
                                else
                                {
                                    joined += UBO.I(670) + names[i];
                                }
                            }
                        }
                    } 
                    return joined;
                }
            }
            // A null or zero-length array gives null, not an empty string.
            return null;
        }
    }
}
