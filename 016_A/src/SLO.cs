namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using ERX = ZALRELIN.Serialization.NSArray;
    using FRX = ZALRELIN.Serialization.NSDictionary;
    using DUV = A.StreamFileAbstraction;
    using Syromex.Multimedia.MetaTags;

    /// <summary>
    /// One instance serves one device: every path and list is an instance field built from the ZDO
    /// passed in. The track and playlist lists only hold data after a successful refresh through
    /// I().
    /// </summary>
    internal class SLO : PDO, ZUV, IDisposable
    {
        private const string MusicFolder = "/iPod_Control/Music/";
        private const string ITunesDbPath = @"iPod_Control\iTunes\iTunesDB";
        private const string ITunesCdbPath = @"iPod_Control\iTunes\iTunesCDB";
        private const string ITunesSdPath = @"iPod_Control\iTunes\iTunesSD";
        private const string ITunesDbName = "iTunesDB";
        private const string ArtworkFolder = @"iPod_Control\Artwork\";
        private const string ArtworkDbPath = @"iPod_Control\Artwork\ArtworkDB";
        /// <summary>
        /// Counted in milliseconds against Environment.TickCount differences in I(bool, HFV). A
        /// refresh that is not forced returns at once when it comes within 5000 ms of the previous
        /// one.
        /// </summary>
        private const int RefreshInterval = 5000;
        private UUV fileSystem;
        private YCV iTunesDb;
        private ECV shuffleDb;
        private string modelName;
        private string deviceSerial;
        /// <summary>
        /// Passed to the database parser in LoadDatabase. The constructor sets it to 1 for model
        /// names matching its three substrings and to 0 for all other names.
        /// </summary>
        private int databaseCompression;
        /// <summary>
        /// Holds the Environment.TickCount value of the last refresh attempt. In the default
        /// unchecked context, int subtraction in I() still gives the elapsed milliseconds after
        /// TickCount wraps.
        /// </summary>
        private int lastRefreshTick;
        private string localDbPath;
        private string localShuffleDbPath;
        private string deviceArtworkDbPath;
        private string deviceArtworkFolder;
        private string localArtworkFolder;
        private string localArtworkInfoPath;
        private string localArtworkDbPath;
        private string localDumpPath;
        private string deviceDbPath;
        private string deviceShuffleDbPath;
        private string deviceRoot;
        /// <summary>
        /// COM object for the artwork database. I() releases it through Marshal.ReleaseComObject
        /// and replaces it on each refresh that reaches the artwork steps, so it is never reused
        /// across refreshes.
        /// </summary>
        private ACV artworkDb;
        /// <summary>
        /// Artwork file names, kept index-aligned: LoadArtworkFiles blanks entries to string.Empty
        /// instead of removing them. Several callers only use the array when it has more than one
        /// entry.
        /// </summary>
        private string[] artworkFiles;
        /// <summary>
        /// Gates artwork write-back in WriteBackToDevice and artwork changes in IL. It starts true,
        /// takes the parse result in I(), and is held false during XL and during a flush on shuffle
        /// models.
        /// </summary>
        private bool artworkDbValid;
        /// <summary>
        /// Once LoadArtworkFiles has returned true, later refreshes don't call it again.
        /// </summary>
        private bool artworkFilesLoaded;
        private string statusText;
        private int trackCount;
        private long totalSize;
        /// <summary>
        /// Nesting count for Z()/DL(). Queued work is flushed only when the count drops back to
        /// zero.
        /// </summary>
        private int transactionDepth;
        /// <summary>
        /// Job results whose database edits are already made but which complete only at the next
        /// flush in DL().
        /// </summary>
        private List<LLO> pendingJobs;
        /// <summary>
        /// Files still to be written to the device at the next flush, each with its job result and
        /// artwork bitmap. The flush disposes the bitmaps and clears this list, whether or not it
        /// worked.
        /// </summary>
        private List<QLO> pendingCopies;
        private List<DeviceTrack> tracks;
        private List<DeviceTrack> videoTracks;
        private List<DeviceTrack> audioTracks;
        private List<FDO> playlists;
        /// <summary>
        /// Collects the dictionary commands built by OL(LDO), one per matching track.
        /// </summary>
        private ERX commands;
        /// <summary>
        /// Set in the constructor from the model name. When true, the shuffle database joins
        /// backup, flush and write-back, and artwork is not written back.
        /// </summary>
        private bool isShuffle;
        /// <summary>
        /// Selects what SaveDatabase tags the database with: 1 uses the ZUV.XW value, any other
        /// value uses the device serial.
        /// </summary>
        private int databaseType;
        /// <summary>
        /// Passed to the database and artwork calls. Values from 128 to 133 skip all artwork
        /// handling in I().
        /// </summary>
        private int deviceGeneration;
        /// <summary>
        /// The next cf value for a track. LoadTracks sets it to the record count, and TL increments
        /// it for each added track.
        /// </summary>
        private int nextTrackIndex;
        /// <summary>
        /// False only while BackupDatabase runs. During that time I() skips reloads and IL refuses
        /// artwork changes.
        /// </summary>
        private bool isReady;
        private ZDO deviceInfo;
        /// <summary>
        /// While QW() has it set, SaveDatabase keeps the database local and the flush skips
        /// WriteBack. BW() clears it and writes back once.
        /// </summary>
        private bool batchMode;

        /// <summary>
        /// Only prepares paths and local files. No database object is loaded until I(), XW(out
        /// string) or another loader runs, so LoadedDatabase is null at first.
        /// </summary>
        public SLO(ZDO devinfo)
        {
            this.artworkDbValid = true;
            this.pendingJobs = new List<LLO>();
            this.pendingCopies = new List<QLO>();
            this.videoTracks = new List<DeviceTrack>();
            this.audioTracks = new List<DeviceTrack>();
            JKN.I(UBO.I(16594), MKN.All);
            this.commands = new ERX();
            this.fileSystem = devinfo.EL;
            this.deviceInfo = devinfo;
            this.deviceRoot = devinfo.ZL;
            this.deviceGeneration = devinfo.DW;
            this.deviceSerial = devinfo.VL;
            this.modelName = devinfo.XL;
            this.isShuffle = false;
            this.databaseType = devinfo.hi;
            this.artworkFiles = null;
            // The local working folder is built from OBO.I, the device serial VL and a fixed name,
            // so each serial gets its own folder.
            string path = KEN.I(OBO.I, devinfo.VL, UBO.I(4229));
            if (!Directory.Exists(path))
            {
                try
                {
                    DirectoryInfo info = Directory.CreateDirectory(path);
                }
                catch (Exception exception)
                {
                    // When the folder can't be created, a second path derived from the first is
                    // tried. Either way path keeps the value last tried, and every local path
                    // below is built from it.
                    JKN.I(LVO.I(UBO.I(16645), path), exception);
                    try
                    {
                        path = LVO.I(path, UBO.I(16694));
                        Directory.CreateDirectory(path);
                    }
                    catch (Exception exception2)
                    {
                        JKN.I(LVO.I(UBO.I(16703), path), exception2);
                    }
                }
            }
            this.databaseCompression = 0;
            // The model name is normalized by trimming it, lower-casing it and removing
            // UBO.I(847). Substring tests on the result choose the device database file and the
            // compression flag, and XW(out string) repeats the same test.
            string text = this.modelName.Trim().ToLower().Replace(UBO.I(847), string.Empty);
            if (text.Contains(UBO.I(2698)) || (text.Contains(UBO.I(2687)) || text.Contains(UBO.I(2709))))
            {
                // Models matching any of the three substrings use this device file with
                // compression 1. Every other model uses the path in the else branch with
                // compression 0.
                this.deviceDbPath = Path.Combine(devinfo.ZL, UBO.I(16778));
                this.databaseCompression = 1;
            }
            else
            {
                this.deviceDbPath = Path.Combine(devinfo.ZL, UBO.I(16837));
                this.databaseCompression = 0;
            }
            this.deviceShuffleDbPath = Path.Combine(devinfo.ZL, UBO.I(16894));
            // This test uses the raw lower-cased name, not the normalized one. For matching
            // models, a device-side shuffle database file that is missing is created through VUV.I
            // before any copy is made.
            if (this.modelName.ToLower().Contains(UBO.I(1409)))
            {
                if (!File.Exists(this.deviceShuffleDbPath))
                {
                    bool flag = VUV.I(this.deviceShuffleDbPath, this.modelName);
                }
            }
            // Local copies left from an earlier session are deleted here, so later loads read only
            // what this instance copied from the device.
            this.localShuffleDbPath = Path.Combine(path, UBO.I(16951));
            try
            {
                if (File.Exists(this.localShuffleDbPath))
                {
                    File.Delete(this.localShuffleDbPath);
                }
            }
            catch (Exception)
            {
            }
            this.deviceArtworkDbPath = Path.Combine(devinfo.ZL, UBO.I(16976));
            this.deviceArtworkFolder = Path.Combine(devinfo.ZL, UBO.I(17037));
            this.localArtworkFolder = Path.Combine(path, UBO.I(17037));
            // The local artwork folder is emptied by deleting and recreating it. Any failure is
            // ignored, and the folder stays in whatever state it reached.
            try
            {
                if (Directory.Exists(this.localArtworkFolder))
                {
                    Directory.Delete(this.localArtworkFolder, true);
                }
                Directory.CreateDirectory(this.localArtworkFolder);
            }
            catch (Exception)
            {
            }
            this.localDumpPath = Path.Combine(path, UBO.I(17080));
            this.localArtworkInfoPath = Path.Combine(path, UBO.I(17123));
            this.localArtworkDbPath = Path.Combine(path, UBO.I(17168));
            // Unlike the blocks above, these deletes are not wrapped in try, so an exception from
            // them ends construction.
            if (File.Exists(this.localArtworkDbPath))
            {
                File.Delete(this.localArtworkDbPath);
            }
            this.localDbPath = Path.Combine(path, UBO.I(17195));
            if (File.Exists(this.localDbPath))
            {
                File.Delete(this.localDbPath);
            }
            // This is the same substring test as the shuffle-file check above, applied to the same
            // lower-cased name. Models that had a shuffle file created are therefore the ones that
            // set isShuffle.
            string str3 = this.modelName.ToLower();
            if (str3.Contains(UBO.I(1409)))
            {
                this.isShuffle = true;
            }
            this.tracks = new List<DeviceTrack>();
            this.playlists = new List<FDO>();
            this.isReady = true;
            this.statusText = string.Empty;
            // Copies the device database into the just-cleared local path. If the device file is
            // absent, CopyFile returns true without copying, and a later LoadDatabase fails
            // because the local file doesn't exist.
            bool flag2 = this.CopyFile(this.deviceDbPath, this.localDbPath);
        }

        /// <summary>
        /// Copies local files to the device in a fixed order: the main database first, then the
        /// shuffle database on shuffle models. When artwork is valid and the model is not a
        /// shuffle, every file in the local artwork folder follows, then the artwork database. Each
        /// copy assigns flag, so the value returned is the outcome of the last copy made. An
        /// exception anywhere returns false.
        /// </summary>
        private bool WriteBackToDevice()
        {
            bool flag = false;
            try
            {
                flag = this.CopyFile(this.localDbPath, this.deviceDbPath);
                if (this.isShuffle)
                {
                    flag = this.CopyFile(this.localShuffleDbPath, this.deviceShuffleDbPath);
                }
                if (this.artworkDbValid && !this.isShuffle)
                {
                    // When fileSystem.OL is false for the device artwork folder, fileSystem.BL is
                    // called on it. GetNewDevicePath uses the same pair before it writes into a
                    // folder.
                    if (this.fileSystem.OL(this.localArtworkFolder))
                    {
                        if (!this.fileSystem.OL(this.deviceArtworkFolder))
                        {
                            bool flag2 = this.fileSystem.BL(this.deviceArtworkFolder);
                        }
                        string[] strArray = this.fileSystem.LL(this.localArtworkFolder);
                        foreach (string str in strArray)
                        {
                            FileInfo info = new FileInfo(str);
                            string destFileName = Path.Combine(this.deviceArtworkFolder, info.Name);
                            flag = this.CopyFile(str, destFileName);
                        }
                    }
                    flag = this.CopyFile(this.localArtworkDbPath, this.deviceArtworkDbPath);
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Brings artworkFiles in line with the names EDO.I reads from artworkDb. If there is no
        /// list yet, or one with fewer than two entries, the list is replaced by a copy of those
        /// names. Otherwise the list keeps its length, and each entry that doesn't start with one
        /// of the names becomes string.Empty. Example: [a1, b1, c1] checked against names [a, c]
        /// becomes [a1, "", c1]. Returns false only when artworkDb is null.
        /// </summary>
        private bool LoadArtworkFiles()
        {
            if (this.artworkDb == null)
            {
                return false;
            }
            string[] files;
            bool flag = EDO.I(this.artworkDb, out files);
            int num = 0;
            if ((this.artworkFiles == null) || (this.artworkFiles.Length < 2))
            {
                this.artworkFiles = new string[files.Length];
                foreach (string str in files)
                {
                    this.artworkFiles[num] = str;
                    num++;
                }
                return true;
            }
            num = 0;
            string[] existing = this.artworkFiles;
            foreach (string str in existing)
            {
                if (!this.IsArtworkFile(str, files))
                {
                    this.artworkFiles[num] = string.Empty;
                }
                num++;
            }
            return true;
        }

        /// <summary>
        /// Prefix match against the artworkFiles parameter, which shadows the field. Returns true
        /// when the name starts with any non-empty entry; a null or empty name, or an empty array,
        /// gives false.
        /// </summary>
        private bool IsArtworkFile(string itunesHashACArtworkFile, string[] artworkFiles)
        {
            if (string.IsNullOrEmpty(itunesHashACArtworkFile))
            {
                return false;
            }
            if (artworkFiles.Length <= 0)
            {
                return false;
            }
            bool flag = false;
            foreach (string str in artworkFiles)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    if (itunesHashACArtworkFile.StartsWith(str))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Copies the device artwork database first. Only if that works and the device artwork
        /// folder exists does it copy each qualifying file into the local folder, rebuilding
        /// artworkFiles from their names. A file qualifies when its path lacks UBO.I(13682) and its
        /// name is exactly 13 characters long. The first failed file copy stops the loop and makes
        /// the method return false; otherwise the result is that of the database copy.
        /// </summary>
        private bool CopyArtworkToLocal()
        {
            bool flag = true;
            bool flag2 = true;
            flag2 = this.CopyFile(this.deviceArtworkDbPath, this.localArtworkDbPath);
            if (flag2)
            {
                if (this.fileSystem.OL(this.deviceArtworkFolder))
                {
                    if (!this.fileSystem.OL(this.localArtworkFolder))
                    {
                        DirectoryInfo info = Directory.CreateDirectory(this.localArtworkFolder);
                    }
                    string[] files = this.fileSystem.LL(this.deviceArtworkFolder);
                    if (files.Length > 1)
                    {
                        // The array gets one slot fewer than the folder has files, and slots past
                        // the copied names stay null. With one file or none, artworkFiles is left
                        // as it was.
                        this.artworkFiles = new string[files.Length - 1];
                        int index = 0;
                        foreach (string str in files)
                        {
                            if (!str.Contains(UBO.I(13682)))
                            {
                                FileInfo info2 = new FileInfo(str);
                                if (info2.Name.Length != 13)
                                {
                                    continue;
                                }
                                this.artworkFiles[index] = info2.Name;
                                index++;
                                string str2 = Path.Combine(this.localArtworkFolder, info2.Name);
                                flag = this.CopyFile(str, str2);
                                if (!flag)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (!flag)
            {
                return false;
            }
            return flag2;
        }

        /// <summary>
        /// Refreshes the local copies from the device: the main database, the artwork database and
        /// files only when copyStatusFile is true, and the shuffle database on shuffle models. Each
        /// step runs only when its device file exists, so an absent file counts as success. The
        /// result is true only when all three steps succeeded and no exception was thrown. isReady
        /// is set back to true on every path.
        /// </summary>
        private bool BackupDatabase(bool copyStatusFile = false)
        {
            bool flag = true;
            bool flag2 = true;
            bool flag3 = true;
            bool flag5 = false;
            this.isReady = false;
            try
            {
                if (this.fileSystem.SL(this.deviceDbPath))
                {
                    flag = this.CopyFile(this.deviceDbPath, this.localDbPath);
                }
                if (this.fileSystem.SL(this.deviceArtworkDbPath) && copyStatusFile)
                {
                    flag2 = this.CopyArtworkToLocal();
                }
                if (this.isShuffle)
                {
                    if (this.fileSystem.SL(this.deviceShuffleDbPath))
                    {
                        flag3 = this.CopyFile(this.deviceShuffleDbPath, this.localShuffleDbPath);
                    }
                }
                if (flag && flag2)
                {
                    if (flag3)
                    {
                        flag5 = true;
                    }
                }
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(13701), exception.Message), MKN.Error);
            }
            this.isReady = true;
            return flag5;
        }

        /// <summary>
        /// Overwrites the destination. A missing source is not an error: nothing is copied and true
        /// is returned. An exception from File.Copy is logged and makes the result false.
        /// </summary>
        private bool CopyFile(string sourcePath, string destinationPath)
        {
            bool flag = true;
            try
            {
                if (File.Exists(sourcePath))
                {
                    File.Copy(sourcePath, destinationPath, true);
                }
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(13770), exception.Message), MKN.Error);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Loads the database if needed. A first VUV.I call reads a value into num, and a second
        /// passes num with pcdbPath; then the database is saved and everything is written back.
        /// Both VUV results are ignored, so the save and write-back run even when those calls
        /// return false. If the load fails, nothing happens.
        /// </summary>
        public void wg(string pcdbPath)
        {
            bool flag = true;
            if (this.iTunesDb == null)
            {
                flag = this.LoadDatabase(out this.iTunesDb);
            }
            if (flag)
            {
                long num = 0L;
                bool flag2 = VUV.I(this.iTunesDb, out num);
                bool flag3 = VUV.I(this.iTunesDb, num, pcdbPath);
                bool flag4 = this.SaveDatabase(this.iTunesDb);
                this.WriteBack();
            }
        }

        /// <summary>
        /// Makes sure a database exists. If the local one cannot be loaded, a new one is created
        /// and saved. On some model families a companion folder and file are also written on the
        /// device. Returns the name of its main playlist, the device's name, in filePath.
        /// </summary>
        public bool XW(out string filePath)
        {
            filePath = string.Empty;
            bool flag = true;
            try
            {
                if (this.iTunesDb == null)
                {
                    flag = this.LoadDatabase(out this.iTunesDb);
                }
                if (!flag)
                {
                    // filePath is still string.Empty when it is passed here. The new database is
                    // built for modelName with the ZUV.XW value and saved at once to the local
                    // path.
                    flag = VUV.I(1, this.modelName, filePath, ((ZUV)this).XW, out this.iTunesDb);
                    if (!flag)
                    {
                        return false;
                    }
                    bool flag2 = this.SaveDatabase(this.iTunesDb);
                }
                // Applies the same normalized-name test as the constructor's compression choice.
                // For those models, a companion folder under the device root is created and filled
                // through VUV.I, unless the file UBO.I(1602) is already there.
                string str = this.modelName.Trim().ToLower().Replace(UBO.I(847), string.Empty);
                if (str.Contains(UBO.I(2698)) || (str.Contains(UBO.I(2687)) || str.Contains(UBO.I(2709))))
                {
                    string path = Path.Combine(this.deviceInfo.ZL, UBO.I(8077));
                    if (!Directory.Exists(path))
                    {
                        DirectoryInfo info = Directory.CreateDirectory(path);
                    }
                    if (!File.Exists(Path.Combine(path, UBO.I(1602))))
                    {
                        VUV.I(this.iTunesDb, path, this.modelName, this.deviceInfo.VL, this.deviceInfo.hi);
                    }
                }
                filePath = VUV.vp(this.iTunesDb);
                JKN.I(LVO.I(UBO.I(13831), filePath), MKN.Error);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces playlists with a fresh list from VUV.vo. With no database loaded, it only logs
        /// and keeps the current list.
        /// </summary>
        private void LoadPlaylists()
        {
            if (this.iTunesDb == null)
            {
                JKN.I(UBO.I(13888), MKN.All);
            }
            else
            {
                // Clearing before the reference is replaced also empties the old List for any code
                // still holding it.
                this.playlists.Clear();
                this.playlists = VUV.vo(this.iTunesDb);
                JKN.I(string.Format(UBO.I(13967), this.playlists.Count), MKN.Info);
            }
        }

        /// <summary>
        /// Linear search of tracks by NL; the first match wins. Null means the id is not among the
        /// loaded tracks.
        /// </summary>
        private DeviceTrack FindTrack(long dbId)
        {
            int index = 0;
            for (index = 0; index < this.tracks.Count; index++)
            {
                if (dbId == this.tracks[index].NL)
                {
                    return this.tracks[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the ids of a playlist's members that are loaded tracks of the requested kinds,
        /// or null when no database can be loaded. VUV.I fills itemsID and its count num2, and ids
        /// missing from tracks are dropped. A track passes when all its DI bits lie inside one mask
        /// from GetMediaTypes, that is DI &amp; mask == DI. Example: DI 2 against mask 6 gives 2
        /// and passes; DI 6 against mask 4 gives 4 and fails. This is a subset test, not the
        /// equality test GetTracksByType uses.
        /// </summary>
        public long[] XW(long dbId, LDO objectType)
        {
            long[] itemsID = new long[1];
            int num2 = 0;
            List<long> list = new List<long>();
            bool flag = true;
            if (this.iTunesDb == null)
            {
                flag = this.LoadDatabase(out this.iTunesDb);
            }
            if (flag)
            {
                int num = VUV.I(dbId, this.iTunesDb, out itemsID, out num2);
                int num3 = 0;
                int[] iPodTypes = this.GetMediaTypes(objectType);
                for (num3 = 0; num3 < num2; num3++)
                {
                    DeviceTrack ucv = new DeviceTrack();
                    ucv = this.FindTrack(itemsID[num3]);
                    if (ucv != null)
                    {
                        foreach (int num4 in iPodTypes)
                        {
                            if ((int)ucv.DI == ((int)ucv.DI & num4))
                            {
                                list.Add(ucv.NL);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                return null;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Rebuilds tracks, audioTracks and videoTracks record by record. VUV.I reads record num3
        /// into a VCV, and its fields are copied into a new DeviceTrack. cf takes the record index
        /// and nextTrackIndex ends one past the last record, so TL continues the numbering from
        /// there. totalSize is added to with each file size read.
        /// </summary>
        private void LoadTracks()
        {
            if (this.iTunesDb == null)
            {
                JKN.I(UBO.I(14058), MKN.All);
            }
            else
            {
                this.nextTrackIndex = 0;
                this.tracks.Clear();
                this.audioTracks.Clear();
                this.videoTracks.Clear();
                this.trackCount = VUV.Z(this.iTunesDb);
                int num3 = 0;
                for (num3 = 0; num3 < this.trackCount; num3++)
                {
                    DeviceTrack item = new DeviceTrack();
                    VCV record = new VCV();
                    int num2 = VUV.I(num3, this.iTunesDb, out record);
                    item.NL = record.I.I;
                    item.FileSize = (long)record.I.QL;
                    item.SK = (int)record.I.ak;
                    item.PK = record.I.av;
                    item.YK = record.I.ay;
                    // A zero value skips the ABO.LL or ABO.DL conversion and leaves the
                    // DeviceTrack's default in place.
                    if (record.I.IL != 0)
                    {
                        item.EK = ABO.LL(record.I.IL);
                    }
                    if (record.I.JL != 0)
                    {
                        item.KK = ABO.LL(record.I.JL);
                    }
                    if (record.I.LL != 0L)
                    {
                        item.QW = ABO.LL((long)record.I.LL);
                    }
                    if (record.I.WL != 0L)
                    {
                        item.BW = ABO.LL((long)record.I.WL);
                    }
                    if (record.I.XL != 0L)
                    {
                        item.UE = ABO.DL((long)record.I.XL);
                    }
                    // DI is derived from OL through VUV.I, while DK keeps the raw OL value. The
                    // type filters in this class compare against DI.
                    item.DI = VUV.I((int)record.I.OL);
                    // am equal to 1 marks the track WDO.DL, which sends it to videoTracks below;
                    // any other value gives WDO.Z.
                    item.LW = (record.I.am != 1) ? WDO.Z : WDO.DL;
                    item.DK = (int)record.I.OL;
                    item.VK = (int)record.I.aj;
                    item.BI = (int)record.I.an;
                    item.CE = (int)record.I.ah;
                    item.BK = (int)record.I.ai;
                    item.NK = (int)record.I.SL;
                    item.XK = (int)record.I.PL;
                    item.FN = record.I.BL;
                    item.AK = (int)record.I.ar;
                    item.TK = (int)record.I.at;
                    item.WK = (int)record.I.ap;
                    if (record.I.ao != 0)
                    {
                        item.IK = ABO.DL(record.I.ao);
                    }
                    item.HK = (int)record.I.au;
                    item.ZK = (int)record.I.aq;
                    item.LK = (int)record.I.NL;
                    item.CK = record.I.aw;
                    item.UK = record.I.ax;
                    item.IB = record.bt;
                    // Stored paths use ':' as the separator. A path starting with the UBO.I(13459)
                    // prefix loses exactly its first character and is placed under the device
                    // root. Example: for P + "a:b.mp3", where P is a one-character prefix, the
                    // result is Path.Combine(root, "a" + separator + "b.mp3"). The length check
                    // keeps a lone prefix from turning into an empty relative path.
                    string str = record.Z.Replace(':', Path.DirectorySeparatorChar);
                    if (record.Z.StartsWith(UBO.I(13459)) && (record.Z.Length > 1))
                    {
                        str = Path.Combine(this.deviceInfo.ZL, record.Z.Substring(1).Replace(':', Path.DirectorySeparatorChar));
                    }
                    item.TL = str;
                    item.WI = record.DL;
                    item.LI = record.LL;
                    item.QI = record.WL;
                    item.BT = record.BL;
                    item.MK = record.VL;
                    item.LI = record.LL;
                    item.RK = record.SL;
                    item.Comment = record.XL;
                    item.WF.Add(DSV.PlaylistId, record.QL);
                    item.WF.Add(DSV.DatabaseId, record.NL);
                    item.WF.Add(DSV.AlbumRating, record.PL);
                    item.WF.Add(DSV.ArtworkCrc, record.OL);
                    item.WF.Add(DSV.CddbId, record.IL);
                    this.totalSize += item.FileSize;
                    item.cf = num3;
                    this.nextTrackIndex = num3 + 1;
                    // A track marked WDO.DL goes only to videoTracks, because the audio test is in
                    // the else branch. Every track goes to tracks, whatever its kind.
                    if ((item.LW & WDO.DL) == WDO.DL)
                    {
                        this.videoTracks.Add(item);
                    }
                    else if ((item.LW & WDO.Z) == WDO.Z)
                    {
                        this.audioTracks.Add(item);
                    }
                    this.tracks.Add(item);
                }
                JKN.I(LVO.I(UBO.I(14147), this.tracks.Count.ToString()), MKN.All);
            }
        }

        /// <summary>
        /// Returns 0 for every actType, so InsertTrack puts the track at the front of tracks.
        /// </summary>
        private int GetInsertIndex(string actType)
        {
            int num = 0;
            return num;
        }

        private void InsertTrack(DeviceTrack ucv)
        {
            int num = this.GetInsertIndex(ucv.IB);
            this.tracks.Insert(num, ucv);
        }

        /// <summary>
        /// Reloads the local database into the same field the other methods use, then writes a dump
        /// of it through VUV.Z to localDumpPath, replacing any earlier dump. A successful dump
        /// therefore also swaps the working database. A failed load or a missing local file sets
        /// that field to null. Tracks and playlists are not rebuilt here.
        /// </summary>
        private void DumpDatabase()
        {
            try
            {
                if (this.fileSystem.SL(this.localDbPath))
                {
                    bool flag = this.LoadDatabase(out this.iTunesDb);
                    if (flag)
                    {
                        using (FileStream stream = new FileStream(this.localDumpPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                        {
                            VUV.Z(this.iTunesDb, (Stream)stream);
                        }
                    }
                    else
                    {
                        this.iTunesDb = null;
                    }
                }
                else
                {
                    this.iTunesDb = null;
                }
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(14236), exception.Message), MKN.Error);
            }
        }

        /// <summary>
        /// Returns the whole dump file decoded as UTF-8. When the file is absent, or reading
        /// throws, the result is an empty string and the exception is swallowed.
        /// </summary>
        private void ReadDatabaseDump(out string ASCIIText)
        {
            ASCIIText = string.Empty;
            try
            {
                byte[] bytes;
                long length = 0L;
                if (File.Exists(this.localDumpPath))
                {
                    FileInfo info = new FileInfo(this.localDumpPath);
                    length = info.Length;
                    bytes = new byte[(int)length];
                    FileStream stream = new FileStream(this.localDumpPath, FileMode.Open);
                    int num2 = stream.Read(bytes, 0, (int)length);
                    stream.Close();
                    ASCIIText = Encoding.UTF8.GetString(bytes);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only regenerates the dump file. ASCIIText is always returned empty; the text itself
        /// comes from ReadDatabaseDump.
        /// </summary>
        private void RefreshDatabaseDump(out string ASCIIText)
        {
            ASCIIText = string.Empty;
            this.DumpDatabase();
        }

        /// <summary>
        /// Reads the whole local database file into one buffer and parses it with the compression
        /// flag chosen in the constructor. The result is true only when the parser's DL returns 0.
        /// The out value is the new object from VUV.I() even when parsing fails, so a caller
        /// passing its own field keeps that object after a false result. A missing local file gives
        /// null and false.
        /// </summary>
        private bool LoadDatabase(out YCV itunesDBDesc)
        {
            bool flag = true;
            itunesDBDesc = null;
            try
            {
                if (!this.fileSystem.SL(this.localDbPath))
                {
                    JKN.I(UBO.I(14311), MKN.Error);
                    return false;
                }
                itunesDBDesc = VUV.I();
                using (Stream stream = this.fileSystem.Z(this.localDbPath, CUV.Z))
                {
                    long num = stream.Length;
                    // The whole file goes into a single byte array, so its length is cast to int.
                    byte[] buf = new byte[(int)num];
                    int num2 = stream.Read(buf, 0, buf.Length);
                    flag = itunesDBDesc.DL(buf, buf.Length, ZCV.I, this.databaseCompression) == 0;
                    stream.Close();
                }
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(14406), exception.Message), MKN.Error);
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Defers the completion of jobResult to the next flush in DL(). It always returns true,
        /// and the edit methods pass that on as their own result.
        /// </summary>
        private bool QueueJob(HFV jobResult)
        {
            this.pendingJobs.Add(new LLO(jobResult));
            return true;
        }

        /// <summary>
        /// Records a file that is still to be written, keyed by song id. location becomes
        /// QLO.LocalFilePath, and name becomes QLO.DevicePath, the path the flush writes to.
        /// </summary>
        private bool QueueCopy(long pid, string location, string name, KDN stream, Bitmap artwork, HFV jobResult)
        {
            this.pendingCopies.Add(new QLO(pid, location, name, stream, artwork, jobResult));
            return true;
        }

        /// <summary>
        /// Counts items of the requested kinds by summing VUV.Z over each type value from
        /// GetMediaTypes. There is no database check here, unlike BL.
        /// </summary>
        public int XW(LDO objectType)
        {
            int num = 0;
            int[] iPodTypes = this.GetMediaTypes(objectType);
            for (int i = 0; i < iPodTypes.Length; i++)
            {
                int type = iPodTypes[i];
                num += VUV.Z(this.iTunesDb, type);
            }
            return num;
        }

        /// <summary>
        /// Gives the same count as XW(LDO), but returns false, with 0, when no database is loaded.
        /// </summary>
        public bool BL(out int objectCount, LDO objectType)
        {
            objectCount = 0;
            if (this.iTunesDb == null)
            {
                return false;
            }
            int[] iPodTypes = this.GetMediaTypes(objectType);
            for (int i = 0; i < iPodTypes.Length; i++)
            {
                int type = iPodTypes[i];
                objectCount += VUV.Z(this.iTunesDb, type);
            }
            return true;
        }

        /// <summary>
        /// Sums FileSize over loaded tracks whose DI equals one of the type values exactly, so it
        /// needs LoadTracks to have run. Returns false only when no database is loaded.
        /// </summary>
        public bool XW(out long totalSizeInMusicDB, LDO objectType)
        {
            totalSizeInMusicDB = 0L;
            if (this.iTunesDb == null)
            {
                return false;
            }
            int num = this.tracks.Count;
            int num2 = 0;
            int[] iPodTypes = this.GetMediaTypes(objectType);
            for (num2 = 0; num2 < num; num2++)
            {
                foreach (int num4 in iPodTypes)
                {
                    if ((int)this.tracks[num2].DI == num4)
                    {
                        totalSizeInMusicDB += this.tracks[num2].FileSize;
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps the size query so jobResult completes immediately: Failed with a message when no
        /// database is loaded, Succeeded otherwise.
        /// </summary>
        public bool VL(out long totalSizeInMusicDB, LDO objectType, HFV jobResult)
        {
            bool flag = this.XW(out totalSizeInMusicDB, objectType);
            if (!flag)
            {
                jobResult.WL = UBO.I(14425);
                jobResult.ZW = PRN.Failed;
            }
            else
            {
                jobResult.ZW = PRN.Succeeded;
            }
            jobResult.MW();
            return flag;
        }

        /// <summary>
        /// Appends one FRX command per track of the requested kinds to commands; each holds a fixed
        /// entry and the track's NL. With no matching tracks nothing is added, and true is still
        /// returned.
        /// </summary>
        public bool OL(LDO objectType)
        {
            BDO[] bdoArray = this.PL(objectType);
            if (bdoArray == null)
            {
                return false;
            }
            foreach (BDO bdo in bdoArray)
            {
                FRX command = new FRX();
                command[UBO.I(14452)] = UBO.I(14471);
                ((Dictionary<string, object>)command).Add(UBO.I(14496), (object)bdo.NL);
                int num = ((ArrayList)this.commands).Add(command);
            }
            return true;
        }

        /// <summary>
        /// Runs between Z() and DL(), so the queued job result completes at the flush. An exception
        /// completes it as Failed at once. When this call is not nested inside another Z(), its own
        /// DL() is the flush.
        /// </summary>
        public bool OL(LDO objectType, HFV jobResult)
        {
            try
            {
                this.Z();
                bool flag = this.OL(objectType);
                this.QueueJob(jobResult);
                return true;
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(14503), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Exact-equality filter: a track is kept when its DI equals one of the values from
        /// GetMediaTypes. The result keeps the order of tracks and holds each track at most once,
        /// because of the break.
        /// </summary>
        private BDO[] GetTracksByType(LDO objectType)
        {
            List<BDO> list = new List<BDO>();
            int num = this.tracks.Count;
            int num2 = 0;
            int[] iPodTypes = this.GetMediaTypes(objectType);
            for (num2 = 0; num2 < num; num2++)
            {
                int num3 = 0;
                int[] numArray2 = iPodTypes;
                int index = 0;
                while (index < numArray2.Length)
                {
                    num3 = numArray2[index];
                    if ((int)this.tracks[num2].DI == num3)
                    {
                        list.Add(this.tracks[num2]);
                        break;
                    }
                    index++;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// With both WDO flags it returns every track; with one flag, that flag's list; with
        /// neither, null. Each result is a new array, so callers can't change the lists through it.
        /// </summary>
        public BDO[] PL(WDO objectType)
        {
            if ((objectType & WDO.Z) == WDO.Z)
            {
                if ((objectType & WDO.DL) == WDO.DL)
                {
                    return this.tracks.ToArray();
                }
            }
            if ((objectType & WDO.DL) == WDO.DL)
            {
                return this.videoTracks.ToArray();
            }
            if ((objectType & WDO.Z) == WDO.Z)
            {
                return this.audioTracks.ToArray();
            }
            return null;
        }

        public BDO[] PL(LDO objectType)
        {
            JKN.I(UBO.I(14554), MKN.Error);
            return this.GetTracksByType(objectType);
        }

        /// <summary>
        /// Linear lookup by NL over tracks, returning null when the id isn't loaded. NL and JL use
        /// it to reach a track's file path.
        /// </summary>
        public BDO SL(long dbId)
        {
            foreach (DeviceTrack ucv in this.tracks)
            {
                if (ucv.NL == dbId)
                {
                    return ucv;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates one track in the database through VUV.I. On success, only IB is copied into the
        /// matching loaded DeviceTrack; other changed fields are not reflected in tracks. The job
        /// completes at the flush.
        /// </summary>
        public bool XL(BDO obj, HFV jobResult)
        {
            try
            {
                this.Z();
                if (this.iTunesDb != null)
                {
                    // artworkDbValid stays false through the DL() in the finally block, so a flush
                    // started by this call skips the artwork copy in WriteBackToDevice. Afterwards
                    // it is set true, whatever it was before the call.
                    this.artworkDbValid = false;
                    bool flag = VUV.I(this.iTunesDb, obj);
                    if (flag)
                    {
                        int index = this.tracks.FindIndex(track => track.NL == obj.NL);
                        if (index >= 0)
                        {
                            this.tracks[index].IB = obj.IB;
                        }
                    }
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(14589), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
                this.artworkDbValid = true;
            }
        }

        /// <summary>
        /// Deletes a track in this order: from the database, from the shuffle database on shuffle
        /// models, and from the artwork data when the device has an artwork database and more than
        /// one artwork name is known. Its file is then deleted from the device, and it is dropped
        /// from tracks and from each playlist before VUV.LL runs. An unknown id changes nothing but
        /// still queues the job, which the flush then marks Succeeded if the save works.
        /// </summary>
        public bool NL(long dbId, HFV jobResult)
        {
            JKN.I(UBO.I(14648), MKN.Error);
            try
            {
                this.Z();
                BDO bdo = this.SL(dbId);
                if (this.iTunesDb != null)
                {
                    if (bdo != null)
                    {
                        VUV.DL(this.iTunesDb, dbId);
                        if (this.isShuffle)
                        {
                            XUV.I(this.shuffleDb, bdo);
                        }
                        if (this.fileSystem.SL(this.deviceArtworkDbPath) && (this.artworkFiles != null))
                        {
                            if (this.artworkFiles.Length > 1)
                            {
                                bool flag3 = EDO.I(this.artworkFiles, this.artworkDb, bdo.NL, 0, this.localArtworkFolder);
                            }
                        }
                        this.DeleteFile(bdo.TL);
                        int index = this.tracks.FindIndex(track => track.NL == dbId);
                        if (index >= 0)
                        {
                            this.tracks.RemoveAt(index);
                        }
                        int playlistCount;
                        // Playlist ids come from the database by index, TL for the count and HL
                        // for each id. The removal therefore doesn't depend on the playlists list
                        // being current.
                        if (this.iTunesDb.TL(out playlistCount) == 0)
                        {
                            int num3 = 0;
                            for (num3 = 0; num3 < playlistCount; num3++)
                            {
                                long num4;
                                if (this.iTunesDb.HL(num3, out num4) == 0)
                                {
                                    bool flag4 = VUV.Z(this.iTunesDb, num4, dbId);
                                }
                            }
                        }
                        bool flag5 = VUV.LL(this.iTunesDb, dbId);
                    }
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(14683), exception.Message), MKN.Error);
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Overwrites a loaded track's file with the content of SRCStream. The track's file is
        /// opened with CUV.Z and the source for sequential reading, and PBO gets both with the job
        /// result and 1048576. True is returned once copier.I() returns. A missing track or a
        /// missing file completes jobResult as Failed, each with its own message.
        /// </summary>
        public bool JL(long dbId, GDN SRCStream, HFV jobResult)
        {
            BDO bdo = this.SL(dbId);
            if (bdo != null)
            {
                if (this.fileSystem.SL(bdo.TL))
                {
                    using (Stream stream = this.fileSystem.Z(bdo.TL, CUV.Z))
                    {
                        using (Stream stream2 = SRCStream.ZL(FileOptions.SequentialScan))
                        {
                            PBO copier = new PBO(stream, stream2, jobResult, (ZALRELIN.Device.SyncCompletedHandler)null, 1048576);
                            copier.I();
                            return true;
                        }
                    }
                }
                jobResult.WL = UBO.I(14746);
                jobResult.ZW = PRN.Failed;
            }
            else
            {
                jobResult.WL = UBO.I(14793);
                jobResult.ZW = PRN.Failed;
            }
            jobResult.MW();
            return false;
        }

        /// <summary>
        /// Returns the value of ABO.yt() without consulting the database.
        /// </summary>
        public bool XW(out long totalSongSizeInMusicDB)
        {
            totalSongSizeInMusicDB = ABO.yt();
            return true;
        }

        private bool DeleteFile(string fileLocation)
        {
            bool flag = this.fileSystem.PL(fileLocation);
            return flag;
        }

        /// <summary>
        /// Builds a new file path in a folder chosen by model kind: the shuffle flag picks the
        /// ABO.I(3) or the ABO.I(49) variant. The folder is created through fileSystem.BL when
        /// fileSystem.OL is false. Names from ABO.I() are drawn until fileSystem.SL reports no such
        /// file, keeping fileName's extension.
        /// </summary>
        private string GetNewDevicePath(string fileName)
        {
            string path = string.Empty;
            if (this.isShuffle)
            {
                path = LVO.I(UBO.I(14840), ABO.I(3));
            }
            else
            {
                path = LVO.I(UBO.I(14840), ABO.I(49));
            }
            if (!this.fileSystem.OL(path))
            {
                bool flag = this.fileSystem.BL(path);
            }
            string str2 = ABO.I();
            string str3 = NPO.I(path, UBO.I(670), str2, Path.GetExtension(fileName));
            while (this.fileSystem.SL(str3))
            {
                str2 = ABO.I();
                str3 = NPO.I(path, UBO.I(670), str2, Path.GetExtension(fileName));
            }
            // Rebuilds the same string as the last str3, the first candidate found free.
            return NPO.I(path, UBO.I(670), str2, Path.GetExtension(fileName));
        }

        /// <summary>
        /// Wraps the path and stream in a StreamFileAbstraction and lets AbstractMetaFile.Create
        /// pick the reader. Any exception is logged and gives null.
        /// </summary>
        private static AbstractMetaFile OpenMetaFile(string filePath, Stream fileStream)
        {
            DUV fileAbstraction = new DUV(filePath, fileStream);
            try
            {
                return AbstractMetaFile.Create(fileAbstraction);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(850), exception.Message), MKN.Error);
                return null;
            }
        }

        /// <summary>
        /// Returns a bitmap for a track. The first choice is the first embedded picture in
        /// retFile's tags; for WDO.DL items with no usable picture, a thumbnail taken from the
        /// stream is used instead. The result is null when neither source yields an image or the
        /// thumbnail step throws.
        /// </summary>
        private Bitmap GetArtwork(AbstractMetaFile retFile, string filePath, Stream fileStream, WDO objType)
        {
            Bitmap bitmap = null;
            if (retFile != null)
            {
                if (retFile.Tag.Pictures.Length > 0)
                {
                    IPicture picture = retFile.Tag.Pictures[0];
                    byte[] buffer = picture.Data.Data;
                    if (buffer != null)
                    {
                        if (buffer.Length > 0)
                        {
                            // Image.FromStream needs its stream for the image's lifetime, so the
                            // image is copied into a new Bitmap before the MemoryStream is
                            // disposed.
                            using (MemoryStream stream = new MemoryStream(buffer))
                            {
                                using (Image image = Image.FromStream(stream))
                                {
                                    bitmap = new Bitmap(image);
                                }
                            }
                        }
                    }
                }
                else
                {
                    bitmap = null;
                }
            }
            ONR image2 = null;
            IRemoteMediaInfo info = null;
            // The stream's position is saved here and restored in finally, so a caller reusing the
            // stream reads from where it left off.
            long position = fileStream.Position;
            try
            {
                fileStream.Position = 0L;
                info = ESR.I();
                if ((bitmap == null) && (objType == WDO.DL))
                {
                    double seekTime = 3.0;
                    image2 = info.GetThumbnail(filePath, new LTW(fileStream, filePath, false), 480, 240, FAR.FrameTypeJPEG, ref seekTime);
                    using (Image image3 = PNR.kr(PNR.I(PNR.I(image2))))
                    {
                        bitmap = new Bitmap(image3);
                    }
                    XJW.I(image2);
                }
            }
            catch (Exception exception)
            {
                JKN.I(string.Format(UBO.I(492), exception.StackTrace), MKN.Error);
            }
            finally
            {
                fileStream.Position = position;
                XJW.I(info);
            }
            return bitmap;
        }

        /// <summary>
        /// Adds a track. CCV.I checks the device and then reads metadata and artwork from the
        /// source into a new DeviceTrack. After a free-space check, the track is added to tracks,
        /// to the database and, on shuffle models, to the shuffle database, and the file copy is
        /// queued. The copy itself and the completion of S_DATA happen in the flush at the
        /// outermost DL(). Each early failure completes S_DATA as Failed at once.
        /// </summary>
        public bool TL(long pid, string location, string name, string devicePath, KDN stream, LDO filetype, HFV S_DATA)
        {
            try
            {
                JKN.I(LVO.I(UBO.I(14881), location), MKN.Info);
                if (!CCV.I(this.deviceInfo))
                {
                    string message = UBO.I(14918);
                    JKN.I(message, MKN.Error);
                    S_DATA.WL = message;
                    S_DATA.TW = -36;
                    S_DATA.ZW = PRN.Failed;
                    S_DATA.MW();
                    return false;
                }
                this.Z();
                if (stream == null)
                {
                    S_DATA.ZW = PRN.Failed;
                    S_DATA.MW();
                    return false;
                }
                Bitmap bitmap;
                DeviceTrack track = new DeviceTrack();
                track.NL = pid;
                // A second, random-access stream is opened for reading metadata and is disposed in
                // the inner finally. The KDN itself goes into the queued copy, which opens its own
                // sequential stream at flush time.
                Stream stream2 = stream.HL(FileOptions.RandomAccess);
                try
                {
                    List<string> createdFiles = new List<string>();
                    if (!CCV.I(track, name, stream2, filetype, this.deviceInfo.ZL, createdFiles, out bitmap))
                    {
                        S_DATA.ZW = PRN.Failed;
                        S_DATA.MW();
                        return false;
                    }
                    // An existing file given as devicePath is reused when its path contains the
                    // device root, compared case-insensitively. Location is built from its
                    // folder's name, UBO.I(670) and name. Example: R\a\F01\x.mp3 under root R
                    // gives the directory R\a\F01, so the folder part is F01. When fileSystem.SL
                    // reports the file present at flush time, nothing is copied over it.
                    if (!string.IsNullOrEmpty(devicePath))
                    {
                        if (this.fileSystem.SL(devicePath) && devicePath.ToLower().Contains(this.deviceInfo.ZL.ToLower()))
                        {
                            track.TL = devicePath;
                            string directoryName = Path.GetDirectoryName(devicePath);
                            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(directoryName);
                            track.Location = MVO.I(fileNameWithoutExtension, UBO.I(670), name);
                            createdFiles.Add(track.Location);
                        }
                    }
                    DriveInfo info = new DriveInfo(Environment.SystemDirectory);
                    DriveInfo info2 = new DriveInfo(this.deviceRoot);
                    // The device drive's free space minus 1048576 bytes must exceed the track
                    // size. Example: 10,485,760 bytes free leaves 9,437,184; that is not above a
                    // 9,500,000-byte file, so the add fails.
                    if ((info2.AvailableFreeSpace - 1048576L) <= track.FileSize)
                    {
                        JKN.I(UBO.I(14961), MKN.All);
                        S_DATA.ZW = PRN.Failed;
                        S_DATA.MW();
                        return false;
                    }
                    track.cf = this.nextTrackIndex;
                    this.tracks.Add(track);
                    this.nextTrackIndex++;
                    if ((track.DI == LDO.BL) || (track.DI == LDO.WL))
                    {
                        bool flag3 = VUV.I(this.iTunesDb, this.playlists, (BDO)track, this.deviceGeneration);
                    }
                    int num = 0;
                    int num2 = 0;
                    // Artwork is stored only when a local artwork database exists, a bitmap was
                    // found and more than one artwork name is known; otherwise HU and cg stay 0.
                    // cg is the pixel count minus one, so a 300 by 300 bitmap gives 89999. HU
                    // takes the value EDO.I reads from artworkDb before the bitmap is added.
                    if (this.fileSystem.SL(this.localArtworkDbPath) && (bitmap != null) && (this.artworkFiles != null))
                    {
                        if (this.artworkFiles.Length > 1)
                        {
                            num2 = (bitmap.Height * bitmap.Width) - 1;
                            num = EDO.I(this.artworkDb);
                            bool flag2 = EDO.I(this.artworkFiles, this.artworkDb, bitmap, track.NL, num, this.localArtworkFolder);
                        }
                    }
                    track.HU = num;
                    track.cg = num2;
                    if (this.iTunesDb != null)
                    {
                        VUV.I(this.iTunesDb, (BDO)track, filetype, track.HU, track.cg, this.deviceGeneration);
                        bool flag = VUV.WL(this.iTunesDb, track.NL);
                        if (this.isShuffle)
                        {
                            XUV.Z(this.shuffleDb, track);
                        }
                    }
                    // The arguments map to QLO as song id, LocalFilePath (the id as text) and
                    // DevicePath (track.TL). From here the queued copy holds the KDN and the
                    // bitmap, and the flush disposes the bitmap.
                    return this.QueueCopy(track.NL, track.NL.ToString(), track.TL, stream, bitmap, S_DATA);
                }
                finally
                {
                    if (stream2 != null)
                    {
                        stream2.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                JKN.I(string.Format(UBO.I(15046), exception.StackTrace), MKN.Error);
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Identity mapping: the song id is returned as the shuffle item id.
        /// </summary>
        public bool XW(long songDBID, out long shuffleItemDBID)
        {
            shuffleItemDBID = songDBID;
            return true;
        }

        /// <summary>
        /// Keeps playlists whose database info has ac and DL equal to 0 and a QL other than 34 or
        /// 11. Each playlist's info is read into the same struct, with SPO.I called on that struct
        /// before each read.
        /// </summary>
        private ODO[] GetUserPlaylists()
        {
            List<FDO> list = new List<FDO>();
            QCV playlistInfo = default(QCV);
            foreach (FDO fdo in this.playlists)
            {
                SPO.I(ref playlistInfo);
                VUV.I(fdo.I, this.iTunesDb, out playlistInfo);
                if (playlistInfo.ac == 0)
                {
                    if ((playlistInfo.DL == 0) && (playlistInfo.QL != 34) && (playlistInfo.QL != 11))
                    {
                        list.Add(fdo);
                    }
                }
            }
            return list.ToArray();
        }

        public ODO[] ZL()
        {
            JKN.I(UBO.I(15127), MKN.Error);
            return this.GetUserPlaylists();
        }

        /// <summary>
        /// Searches the full playlists list rather than the filtered one from GetUserPlaylists, so
        /// it also finds playlists that ZL leaves out.
        /// </summary>
        public ODO GL(long playlistID)
        {
            int num = 0;
            for (num = 0; num < this.playlists.Count; num++)
            {
                if (playlistID == this.playlists[num].I)
                {
                    return this.playlists[num];
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates to XW(long, LDO). The result holds the loaded members of the requested kinds,
        /// or is null when no database can be loaded.
        /// </summary>
        public long[] YL(long playlistID, LDO objectType)
        {
            JKN.I(UBO.I(15168), MKN.Error);
            return this.XW(playlistID, objectType);
        }

        /// <summary>
        /// Creates a playlist with an id from ABO.yt(), the current time in both date arguments and
        /// VDO.I as its kind. It is added to the database when one is loaded, and the job is
        /// queued. The playlist object and true are returned even with no database loaded, though
        /// the job then fails at the flush.
        /// </summary>
        public bool KL(string playlistName, out ODO playlist, HFV jobResult)
        {
            try
            {
                this.Z();
                long num = ABO.yt();
                playlist = new SDO(num, playlistName, string.Empty, DateTime.Now, DateTime.Now, false, false, false, null, null, VDO.I);
                ODO iObj = playlist;
                if (this.iTunesDb != null)
                {
                    VUV.I(this.iTunesDb, iObj);
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15219), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                playlist = null;
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Passes the playlist id to VUV.Z and queues the job. The call's result is ignored, so the
        /// job's outcome depends only on the flush.
        /// </summary>
        public bool UL(long playlistId, HFV jobResult)
        {
            try
            {
                this.Z();
                if (this.iTunesDb != null)
                {
                    bool flag = VUV.Z(this.iTunesDb, playlistId);
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15282), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Passes the new name with the playlist id to VUV.I, ignoring its result. The job
        /// therefore completes as Succeeded at the flush even for an unknown id, provided the save
        /// works.
        /// </summary>
        public bool DW(long playlistId, string newPlaylistName, HFV jobResult)
        {
            try
            {
                this.Z();
                if (this.iTunesDb != null)
                {
                    bool flag = VUV.I(this.iTunesDb, playlistId, newPlaylistName);
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15351), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Adds the song through the same VUV.I call UpdateSmartPlaylist uses to fill playlists;
        /// the add is skipped when VUV.QL returns true for the playlist. The job is queued either
        /// way.
        /// </summary>
        public bool LW(long playlistId, long songId, HFV jobResult)
        {
            try
            {
                this.Z();
                if (this.iTunesDb != null)
                {
                    if (!VUV.QL(this.iTunesDb, playlistId))
                    {
                        bool flag = VUV.I(this.iTunesDb, playlistId, songId);
                    }
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15416), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Uses the VUV.Z call that NL uses to take a deleted track out of each playlist, ignoring
        /// its result.
        /// </summary>
        public bool WW(long playlistId, long songId, HFV jobResult)
        {
            try
            {
                this.Z();
                if (this.iTunesDb != null)
                {
                    bool flag = VUV.Z(this.iTunesDb, playlistId, songId);
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15493), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Maps LDO flags to the integer type values the database stores, and a flag may add two
        /// values. Example: DL | WL gives [1, 6, 4]. With none of the listed flags set, the array
        /// is empty, and every filter that uses it matches nothing.
        /// </summary>
        private int[] GetMediaTypes(LDO objectType)
        {
            List<int> list = new List<int>();
            if ((objectType & LDO.DL) == LDO.DL)
            {
                list.Add(1);
            }
            if ((objectType & LDO.LL) == LDO.LL)
            {
                list.Add(2);
            }
            if ((objectType & LDO.WL) == LDO.WL)
            {
                list.Add(6);
                list.Add(4);
            }
            if ((objectType & LDO.BL) == LDO.BL)
            {
                list.Add(0x10);
                list.Add(0x200002);
            }
            if ((objectType & LDO.QL) == LDO.QL)
            {
                list.Add(8);
            }
            if ((objectType & LDO.VL) == LDO.VL)
            {
                list.Add(0x20);
                list.Add(0x23);
            }
            if ((objectType & LDO.OL) == LDO.OL)
            {
                list.Add(0x40);
                list.Add(0x42);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Chooses the supported kinds from the lower-cased model name. The first group that
        /// matches wins, so a name containing substrings from two groups gets the first group's
        /// kinds. Names that set isShuffle fall into the first group, and unmatched names get
        /// LDO.DL only.
        /// </summary>
        public LDO VW()
        {
            string str = this.modelName.ToLower();
            if (str.Contains(UBO.I(1409)) || (str.Contains(UBO.I(2768)) || str.Contains(UBO.I(2757))))
            {
                return ((LDO.DL | LDO.WL) | LDO.QL);
            }
            if (str.Contains(UBO.I(2698)) || (str.Contains(UBO.I(2709)) || str.Contains(UBO.I(2720))))
            {
                return (((((LDO.DL | LDO.LL) | LDO.WL) | LDO.QL) | LDO.BL) | LDO.VL | LDO.OL);
            }
            if (str.Contains(UBO.I(5411)) || str.Contains(UBO.I(2886)))
            {
                return ((((LDO.DL | LDO.LL) | LDO.WL) | LDO.QL) | LDO.VL | LDO.OL);
            }
            return LDO.DL;
        }

        public bool I(HFV jobResult)
        {
            return this.I(false, jobResult);
        }

        /// <summary>
        /// Refreshes everything from the device. BackupDatabase copies the device files; then the
        /// database is reloaded along with tracks and playlists, and the shuffle database is loaded
        /// on shuffle models. For device generations outside 128 to 133, the artwork database is
        /// rebuilt or reloaded. Success completes jobResult as Succeeded. A thrown exception
        /// completes it as Failed with TW 1, and every failure returns false.
        /// </summary>
        public bool I(bool forceUpdate, HFV jobResult)
        {
            CFV pgrs;
            try
            {
                JKN.I(UBO.I(15580), MKN.Error);
                pgrs = null;
                if (jobResult != null)
                {
                    // pgrs wraps jobResult with the value 5, and the failure paths below report
                    // through it with YV().
                    pgrs = new CFV(jobResult, 5);
                }
                if (jobResult != null)
                {
                    // KDO.I is called with 30 and 50 here, and with 60 and 80 further down. A
                    // false result ends the refresh as Failed.
                    if (!KDO.I(jobResult, 30, 50))
                    {
                        jobResult.ZW = PRN.Failed;
                        jobResult.MW();
                        return false;
                    }
                }
                // Reloading is skipped when the call is not forced and fewer than RefreshInterval
                // ms have passed, when queued work exists (LL), or while BackupDatabase runs.
                // Reloading with work queued would replace the database that holds unsaved edits.
                // The tick is updated on this path too, so repeated calls push the next allowed
                // refresh back. Example: last tick 20000, now 23000 gives 3000 < 5000, so it
                // returns true and jobResult is left untouched.
                if ((!forceUpdate && ((Environment.TickCount - this.lastRefreshTick) < RefreshInterval)) || (this.LL || !this.isReady))
                {
                    this.lastRefreshTick = Environment.TickCount;
                    return true;
                }
                if (jobResult != null)
                {
                    if (!KDO.I(jobResult, 60, 80))
                    {
                        jobResult.ZW = PRN.Failed;
                        jobResult.MW();
                        return false;
                    }
                }
                this.lastRefreshTick = Environment.TickCount;
                bool flag = false;
                // The artwork copy is requested by passing true. The result isn't checked, and the
                // reload works on whatever local files exist afterwards.
                bool flag2 = this.BackupDatabase(true);
                if (this.fileSystem.SL(this.localDbPath))
                {
                    // The old database handle and every list derived from it are dropped before
                    // reloading, so no stale DeviceTrack entries survive next to the new ones.
                    if (this.iTunesDb != null)
                    {
                        VUV.vy(this.iTunesDb);
                        this.iTunesDb = null;
                        this.tracks.Clear();
                        this.audioTracks.Clear();
                        this.videoTracks.Clear();
                        this.playlists.Clear();
                    }
                    flag = this.LoadDatabase(out this.iTunesDb);
                    if (flag)
                    {
                        this.LoadTracks();
                        this.LoadPlaylists();
                        // When the reloaded database has no tracks, each known artwork file is
                        // deleted from the local folder.
                        if ((this.tracks.Count <= 0) && (this.artworkFiles != null))
                        {
                            if (this.artworkFiles.Length > 1)
                            {
                                foreach (string str in this.artworkFiles)
                                {
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        string path = Path.Combine(this.localArtworkFolder, str);
                                        this.fileSystem.PL(path);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!flag)
                {
                    JKN.I(UBO.I(15607), MKN.Error);
                    if (pgrs != null)
                    {
                        pgrs.ZW = PRN.Failed;
                        pgrs.TW = 1;
                        pgrs.WL = UBO.I(15674);
                        pgrs.YV();
                    }
                    return false;
                }
                // Loaded only when the local copy exists and the model is a shuffle; otherwise
                // shuffleDb keeps its previous value.
                if (this.fileSystem.SL(this.localShuffleDbPath) && this.isShuffle)
                {
                    bool flag4 = XUV.I(this.localShuffleDbPath, out this.shuffleDb);
                    if (!flag4)
                    {
                        JKN.I(UBO.I(15729), MKN.Error);
                        if (pgrs != null)
                        {
                            pgrs.ZW = PRN.Failed;
                            pgrs.TW = 1;
                            pgrs.WL = UBO.I(15794);
                            pgrs.YV();
                        }
                        return false;
                    }
                }
                // Generations 128 to 133 skip all artwork handling and leave artworkDb and
                // artworkDbValid as they were.
                if ((this.deviceGeneration < 128) || (this.deviceGeneration > 133))
                {
                    // Only a device artwork file that exists and is empty skips this block. A
                    // missing file, a non-empty one, or a check that throws all lead to a new
                    // artwork object.
                    if (!this.fileSystem.SL(this.deviceArtworkDbPath) || this.IsNonEmptyFile(this.deviceArtworkDbPath))
                    {
                        // The previous COM object is released before a new one replaces the
                        // reference.
                        if (this.artworkDb != null)
                        {
                            Marshal.ReleaseComObject(this.artworkDb);
                        }
                        this.artworkDb = PPO.I(FCV.I(Type.GetTypeFromHandle(NVO.I())));
                        JKN.I(UBO.I(15867), MKN.Error);
                        // EDO.I prepares the new object for the device generation. On success, the
                        // object is written to the device artwork path and that file is then
                        // copied to the local path. Otherwise the object is released and artworkDb
                        // becomes null.
                        bool flag5 = EDO.I(this.artworkDb, this.deviceGeneration);
                        if (flag5)
                        {
                            if (!Directory.Exists(this.deviceArtworkFolder))
                            {
                                DirectoryInfo info2 = Directory.CreateDirectory(this.deviceArtworkFolder);
                            }
                            using (Stream stream = this.fileSystem.Z(this.deviceArtworkDbPath, CUV.LL))
                            {
                                EDO.I(this.artworkDb, stream);
                            }
                            using (Stream stream2 = this.fileSystem.Z(this.deviceArtworkDbPath, CUV.Z))
                            {
                                MDO.I(this.fileSystem, this.localArtworkDbPath, stream2);
                            }
                        }
                        else if (this.artworkDb != null)
                        {
                            int num3 = Marshal.ReleaseComObject(this.artworkDb);
                            this.artworkDb = null;
                        }
                    }
                    // A local artwork database longer than 4 bytes is parsed into another new COM
                    // object. A DL result of 0 marks artwork valid and writes info to
                    // localArtworkInfoPath. Any other result marks it invalid, which blocks
                    // artwork write-back and IL.
                    if (this.fileSystem.SL(this.localArtworkDbPath))
                    {
                        JKN.I(UBO.I(15934), MKN.Error);
                        using (Stream stream3 = this.fileSystem.Z(this.localArtworkDbPath, CUV.Z))
                        {
                            if (stream3.Length > 4L)
                            {
                                byte[] buffer = new byte[(int)stream3.Length];
                                stream3.Read(buffer, 0, (int)stream3.Length);
                                if (this.artworkDb != null)
                                {
                                    Marshal.ReleaseComObject(this.artworkDb);
                                }
                                this.artworkDb = PPO.I(FCV.I(Type.GetTypeFromHandle(NVO.I())));
                                int num5 = this.artworkDb.DL(buffer, buffer.Length);
                                if (num5 == 0)
                                {
                                    this.artworkDbValid = true;
                                    EDO.I(buffer, this.localArtworkInfoPath);
                                }
                                else
                                {
                                    this.artworkDbValid = false;
                                }
                                // artworkFiles is brought in line only until LoadArtworkFiles
                                // first returns true.
                                if (!this.artworkFilesLoaded)
                                {
                                    this.artworkFilesLoaded = this.LoadArtworkFiles();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15999), exception.Message), MKN.Error);
                if (jobResult != null)
                {
                    jobResult.ZW = PRN.Failed;
                    jobResult.TW = 1;
                    jobResult.WL = UBO.I(16070);
                    jobResult.MW();
                }
                return false;
            }
            this.lastRefreshTick = Environment.TickCount;
            if (jobResult != null)
            {
                jobResult.ZW = PRN.Succeeded;
                jobResult.MW();
            }
            return true;
        }

        /// <summary>
        /// Returns true when the file has bytes, and also for a null or empty path or whenever
        /// FileInfo.Length throws; a missing file throws FileNotFoundException there. Only an
        /// existing empty file gives false.
        /// </summary>
        private bool IsNonEmptyFile(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return true;
            }
            bool flag = false;
            try
            {
                FileInfo info = new FileInfo(str);
                flag = info.Length > 0L;
            }
            catch (Exception)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Opens a nesting level for edits, and each call must be matched by exactly one DL(). Edit
        /// methods wrap their work in Z()/DL(). A caller may wrap several of them in its own pair,
        /// so the flush, with its single save and write-back, happens only at the caller's last
        /// DL().
        /// </summary>
        public void Z()
        {
            this.transactionDepth++;
            if (this.transactionDepth == 1)
            {
                JKN.I(UBO.I(16117), MKN.Debug);
            }
        }

        /// <summary>
        /// Rebuilds a playlist's membership. If VUV.I(db, id) is true, its entries are removed from
        /// last to first: EL reads each entry id by index and DW removes it. Going backwards keeps
        /// the indices of entries not yet read unchanged. Otherwise the playlist is created through
        /// KL with values taken from item. VDO.VL playlists are then filled with every LDO.WL track
        /// and VDO.PL playlists with every LDO.BL track.
        /// </summary>
        private void UpdateSmartPlaylist(FDO item)
        {
            long id = item.I;
            bool flag = false;
            // The members are read before the playlist is emptied, so the default kind refills
            // it with them.
            long[] numArray = this.YL(id, LDO.Z);
            if (VUV.I(this.iTunesDb, id))
            {
                long num2;
                int num3;
                if (this.iTunesDb.YL(id, out num3) == 0)
                {
                    for (int i = num3 - 1; i >= 0; i--)
                    {
                        if (this.iTunesDb.EL(id, i, out num2) == 0)
                        {
                            int num5 = this.iTunesDb.DW(id, num2);
                        }
                    }
                }
                flag = true;
            }
            else
            {
                flag = this.iTunesDb.KL(id, 0, 0, 24, (item.SL != VDO.VL) ? 0 : 1, 0, 0L, 0, (int)item.SL, 0, (int)ABO.WL(item.LL), item.Z) == 0;
            }
            if (flag)
            {
                switch (item.SL)
                {
                    case VDO.VL:
                        {
                            BDO[] bdoArray2 = this.PL(LDO.WL);
                            foreach (BDO bdo in bdoArray2)
                            {
                                DeviceTrack ucv = (DeviceTrack)bdo;
                                bool flag3 = VUV.I(this.iTunesDb, id, ucv.NL);
                            }
                            break;
                        }

                    case VDO.PL:
                        {
                            BDO[] bdoArray = this.PL(LDO.BL);
                            for (int i = 0; i < bdoArray.Length; i++)
                            {
                                DeviceTrack ucv2 = (DeviceTrack)bdoArray[i];
                                VUV.I(this.iTunesDb, id, ucv2.NL);
                            }
                            break;
                        }

                    default:
                        {
                            long tid;
                            int num6 = 0;
                            while (num6 < numArray.Length)
                            {
                                tid = numArray[num6];
                                bool flag2 = VUV.I(this.iTunesDb, id, tid);
                                num6++;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Closes a nesting level, and a DL() without a matching Z() does nothing. When the level
        /// returns to zero and LL reports queued work, the flush runs. Queued copies are written or
        /// cancelled, the shuffle database is saved, and some playlists are rebuilt. The artwork
        /// database is written, the main database is saved and written back, and every queued job
        /// result is completed before both queues are cleared.
        /// </summary>
        public void DL()
        {
            if (this.transactionDepth > 0)
            {
                this.transactionDepth--;
                if ((this.transactionDepth == 0) && this.LL)
                {
                    // Set once the queued job results are completed; a flush that completes none
                    // (no database loaded, a failed save, an exception) completes them as failed.
                    bool completed = false;
                    try
                    {
                        // Each copy is first marked Succeeded. PBO below is handed the job result,
                        // and the completion step afterwards keeps whatever status it then holds
                        // unless write-back fails.
                        foreach (QLO qlo in this.pendingCopies)
                        {
                            qlo.JobResult.ZW = PRN.Succeeded;
                            // When JW is set on the job result, the copy becomes a cancellation:
                            // the track is removed from the database and from tracks, and no file
                            // is written.
                            if (qlo.JobResult.JW)
                            {
                                qlo.JobResult.ZW = PRN.Cancelled;
                                qlo.JobResult.WL = string.Empty;
                                VUV.DL(this.iTunesDb, qlo.SongId);
                                int index = this.tracks.FindIndex(track => track.NL == qlo.SongId);
                                if (index >= 0)
                                {
                                    this.tracks.RemoveAt(index);
                                }
                            }
                            else if (!this.fileSystem.SL(qlo.DevicePath))
                            {
                                // This branch runs only when fileSystem.SL doesn't report
                                // DevicePath present, so a file reused by TL is kept as it is. The
                                // source is read sequentially through KDN.HL and written through a
                                // stream opened with CUV.LL.
                                using (Stream stream = qlo.SourceStream.HL(FileOptions.SequentialScan))
                                {
                                    using (Stream stream2 = this.fileSystem.Z(qlo.DevicePath, CUV.LL))
                                    {
                                        PBO copier = new PBO(stream, stream2, qlo.JobResult, (ZALRELIN.Device.SyncCompletedHandler)null, 1048576, false);
                                        copier.I();
                                    }
                                }
                            }
                        }
                        // The shuffle database is written to its local copy before the main save,
                        // and WriteBackToDevice later copies it to the device.
                        if (this.isShuffle)
                        {
                            this.artworkDbValid = false;
                            if (this.shuffleDb != null)
                            {
                                using (Stream stream3 = this.fileSystem.Z(this.localShuffleDbPath, CUV.LL))
                                {
                                    bool flag = XUV.I(this.shuffleDb, stream3);
                                }
                            }
                        }
                        if (this.iTunesDb != null)
                        {
                            // Playlists are reloaded from the database before rebuilding, so
                            // playlists created in this transaction are included. Those with VL
                            // set, or of kind VDO.PL or VDO.VL, are rebuilt.
                            this.LoadPlaylists();
                            FDO[] fdoArray = this.playlists.ToArray();
                            int num3 = 0;
                            while (num3 < fdoArray.Length)
                            {
                                FDO fdo = fdoArray[num3];
                                if (fdo.VL || ((fdo.SL == VDO.PL) || (fdo.SL == VDO.VL)))
                                {
                                    this.UpdateSmartPlaylist(fdo);
                                }
                                num3++;
                            }
                            // The artwork database is written to its local copy only when the
                            // device has one. WriteBackToDevice then copies it together with the
                            // artwork files.
                            if (this.fileSystem.SL(this.deviceArtworkDbPath))
                            {
                                using (Stream stream4 = this.fileSystem.Z(this.localArtworkDbPath, CUV.LL))
                                {
                                    bool flag2 = EDO.I(this.artworkDb, stream4);
                                }
                            }
                            bool flag3 = true;
                            // Job results are completed here only when the save succeeds. If
                            // SaveDatabase fails, the finally block completes them as failed
                            // before it clears both queues.
                            if (this.SaveDatabase(this.iTunesDb))
                            {
                                // In batch mode the save stays local and flag3 stays true, so jobs
                                // complete as Succeeded before anything reaches the device. BW()
                                // performs the write-back later.
                                if (!this.batchMode)
                                {
                                    flag3 = this.WriteBack();
                                }
                                foreach (LLO llo in this.pendingJobs)
                                {
                                    llo.JobResult.ZW = !flag3 ? PRN.Failed : PRN.Succeeded;
                                    llo.JobResult.MW();
                                }
                                // Copies keep the status they got in the loop above, Succeeded or
                                // Cancelled, unless write-back failed. Example: a cancelled copy
                                // whose write-back fails ends as Failed.
                                foreach (LLO llo in this.pendingCopies)
                                {
                                    llo.JobResult.ZW = !flag3 ? PRN.Failed : llo.JobResult.ZW;
                                    llo.JobResult.MW();
                                }
                                completed = true;
                                JKN.I(UBO.I(16170), MKN.Info);
                            }
                        }
                        return;
                    }
                    catch (Exception exception)
                    {
                        JKN.I(LVO.I(UBO.I(16231), exception.Message), MKN.Error);
                        return;
                    }
                    finally
                    {
                        if (!completed)
                        {
                            foreach (LLO llo in this.pendingJobs)
                            {
                                llo.JobResult.ZW = PRN.Failed;
                                llo.JobResult.MW();
                            }
                            foreach (LLO llo in this.pendingCopies)
                            {
                                llo.JobResult.ZW = PRN.Failed;
                                llo.JobResult.MW();
                            }
                        }
                        this.pendingJobs.Clear();
                        // The bitmaps handed over by TL are disposed here whether the flush worked
                        // or not.
                        foreach (QLO qlo in this.pendingCopies)
                        {
                            if (qlo.Artwork != null)
                            {
                                qlo.Artwork.Dispose();
                            }
                        }
                        this.pendingCopies.Clear();
                    }
                }
            }
        }

        public void WL()
        {
        }

        public void QL()
        {
        }

        /// <summary>
        /// Starts batch mode. Until BW() is called, saves stay local and flushes complete jobs
        /// without writing anything to the device.
        /// </summary>
        public bool QW()
        {
            this.batchMode = true;
            return true;
        }

        /// <summary>
        /// Ends batch mode and writes every local copy to the device in one WriteBack, returning
        /// its result. Jobs completed during the batch are not updated from it.
        /// </summary>
        public bool BW()
        {
            this.batchMode = false;
            return this.WriteBack();
        }

        /// <summary>
        /// Writes the database into the local file, tagged with the model and with either the
        /// lower-cased ZUV.XW value (databaseType 1) or the device serial. Type 1 files then go
        /// through VUV.vs with the same value. Outside batch mode, the local file is copied to the
        /// device at once. The VUV.I result is not checked; only an exception makes this return
        /// false.
        /// </summary>
        private bool SaveDatabase(YCV desc)
        {
            try
            {
                using (Stream stream = this.fileSystem.Z(this.localDbPath, CUV.LL))
                {
                    string str;
                    YCV database = desc;
                    string model = this.modelName;
                    if (this.databaseType == 1)
                    {
                        str = ((ZUV)this).XW;
                    }
                    else
                    {
                        str = this.deviceSerial;
                    }
                    bool flag = VUV.I(database, model, str, stream);
                    stream.Close();
                }
                if (this.databaseType == 1)
                {
                    VUV.vs(this.localDbPath, ((ZUV)this).XW);
                }
                if (!this.batchMode)
                {
                    this.CopyFile(this.localDbPath, this.deviceDbPath);
                }
                return true;
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(16296), exception.Message), MKN.Error);
                return false;
            }
        }

        /// <summary>
        /// Adds logging around WriteBackToDevice. Any exception that escapes it gives false.
        /// </summary>
        private bool WriteBack()
        {
            bool flag = true;
            try
            {
                flag = this.WriteBackToDevice();
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(16373), exception.Message), MKN.Error);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// True while any job or copy waits for a flush. I() refuses to reload while it is true,
        /// and DL() flushes only when it is true.
        /// </summary>
        public bool LL
        {
            get
            {
                return ((this.pendingJobs.Count > 0) || (this.pendingCopies.Count > 0));
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Drops the database references and empties the lists. tracks and playlists become null,
        /// so methods that walk them throw NullReferenceException after Dispose. audioTracks and
        /// videoTracks stay as empty lists.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.iTunesDb != null)
            {
                this.iTunesDb = null;
            }
            if (this.shuffleDb != null)
            {
                this.shuffleDb = null;
            }
            if (this.tracks != null)
            {
                this.tracks.Clear();
                this.tracks = null;
            }
            if (this.playlists != null)
            {
                this.playlists.Clear();
                this.playlists = null;
            }
            this.audioTracks.Clear();
            this.videoTracks.Clear();
        }

        /// <summary>
        /// Returns ABO.yt() without looking at objectType.
        /// </summary>
        public bool AL(out long totalTime, LDO objectType)
        {
            totalTime = ABO.yt();
            return true;
        }

        /// <summary>
        /// Identity mapping: the local id is returned as the device id.
        /// </summary>
        public bool HL(long lclID, LDO objectType, out long iPodID)
        {
            iPodID = lclID;
            return true;
        }

        /// <summary>
        /// Returns ABO.yt() without consulting the database.
        /// </summary>
        public bool EL(out long totalPlaylistCnt)
        {
            totalPlaylistCnt = ABO.yt();
            return true;
        }

        /// <summary>
        /// Works like KL(string, out ODO, HFV), except that the playlistID argument is overwritten
        /// with ABO.yt(). The id passed in is therefore never used.
        /// </summary>
        public bool KL(long playlistID, string playlistName, out ODO playlist, HFV jobResult)
        {
            try
            {
                this.Z();
                playlistID = ABO.yt();
                playlist = new SDO(playlistID, playlistName, string.Empty, DateTime.Now, DateTime.Now, false, false, false, null, null, VDO.I);
                ODO iObj = playlist;
                if (this.iTunesDb != null)
                {
                    bool success = VUV.I(this.iTunesDb, iObj);
                }
                return this.QueueJob(jobResult);
            }
            catch (Exception exception)
            {
                JKN.I(LVO.I(UBO.I(15219), exception.Message), MKN.Error);
                jobResult.ZW = PRN.Failed;
                jobResult.MW();
                playlist = null;
                return false;
            }
            finally
            {
                this.DL();
            }
        }

        /// <summary>
        /// Identity mapping: the playlist id is returned unchanged.
        /// </summary>
        public bool FL(long playlistID, out long iPodPlaylistID)
        {
            iPodPlaylistID = playlistID;
            return true;
        }

        /// <summary>
        /// Looks up a track by id. An LDO.WL track gives true with its HU in playlistDuration, a
        /// track of any other kind gives false, and an empty list gives false. An id that isn't
        /// present gives true with 0.
        /// </summary>
        private bool GetTrackInfo(long dbid, out long playlistDuration)
        {
            playlistDuration = 0L;
            int num = this.tracks.Count;
            if (num <= 0)
            {
                return false;
            }
            int index = 0;
            for (index = 0; index < num; index++)
            {
                if (this.tracks[index].NL == dbid)
                {
                    if (this.tracks[index].DI == LDO.WL)
                    {
                        playlistDuration = this.tracks[index].HU;
                        break;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces a song's artwork image. It needs a device artwork database, a loaded and valid
        /// artworkDb, and no backup in progress (isReady). EDO.I with 320 lists the song's artwork
        /// entries, and a second EDO.I picks the entry matching the requested height and width. The
        /// new image from songArtwork is then written through that entry's file.
        /// </summary>
        public bool IL(long songId, GDN songArtwork, int imgWidth, int imgHeight, HFV jobResult)
        {
            if (!this.fileSystem.SL(this.deviceArtworkDbPath))
            {
                jobResult.ZW = PRN.Failed;
                jobResult.WL = UBO.I(16478);
                JKN.I(jobResult.WL, MKN.Error);
                jobResult.MW();
                return false;
            }
            if (((this.artworkDb == null) || !this.artworkDbValid) || !this.isReady)
            {
                jobResult.ZW = PRN.Failed;
                jobResult.WL = UBO.I(16478);
                JKN.I(jobResult.WL, MKN.Error);
                jobResult.MW();
                return false;
            }
            int num = 0;
            YDO[] ydoArray = EDO.I(320, this.artworkDb, songId, 0, this.localArtworkFolder, out num);
            if ((ydoArray == null) || (ydoArray.Length == 0))
            {
                jobResult.ZW = PRN.Failed;
                jobResult.WL = UBO.I(16541);
                jobResult.MW();
                return false;
            }
            bool flag = false;
            YDO ydo = EDO.I(imgHeight, imgWidth, ydoArray);
            if (ydo == null)
            {
                jobResult.ZW = PRN.Failed;
                jobResult.WL = UBO.I(16541);
                jobResult.MW();
                return false;
            }
            if (this.fileSystem.SL(ydo.ArtworkFilePath))
            {
                // Makes up to three attempts, 200 ms apart, each opening fresh streams. The loop
                // stops at the first attempt EDO.I reports as done.
                for (int i = 0; i < 3; i++)
                {
                    using (Stream stream = this.fileSystem.Z(ydo.ArtworkFilePath, CUV.Z))
                    {
                        using (Stream stream2 = songArtwork.ZL(FileOptions.SequentialScan))
                        {
                            flag = EDO.I(ydo, stream, stream2, jobResult);
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                    Thread.Sleep(200);
                }
                jobResult.ZW = PRN.Succeeded;
                jobResult.MW();
                return true;
            }
            jobResult.ZW = PRN.Failed;
            jobResult.WL = UBO.I(16541);
            jobResult.MW();
            return flag;
        }

        /// <summary>
        /// Exposes the current database object, which is null until a load and after Dispose.
        /// </summary>
        internal YCV LoadedDatabase
        {
            get
            {
                return this.iTunesDb;
            }
        }

        /// <summary>
        /// Explicit interface implementation that lower-cases deviceInfo.gt. SaveDatabase and
        /// XW(out string) reach it by casting to ZUV.
        /// </summary>
        string ZUV.XW
        {
            get
            {
                return this.deviceInfo.gt.ToLower();
            }
        }

        public KIN PW
        {
            get
            {
                return KIN.IPOD;
            }
        }

        public UIN OW
        {
            get
            {
                return (UIN)2;
            }
        }

        /// <summary>
        /// Queue entry holding only a job result. pendingJobs stores these, and QLO extends the
        /// type, so the flush completes copies through the same JobResult property.
        /// </summary>
        public class LLO
        {
            private HFV jobResult;

            public LLO(HFV jobResult)
            {
                this.jobResult = jobResult;
            }

            public HFV JobResult
            {
                get
                {
                    return this.jobResult;
                }
            }
        }

        /// <summary>
        /// Plain id and sort-name pair; NL reads and writes the id.
        /// </summary>
        public class WLO : UDO
        {
            private int id;
            private string sortName;

            public WLO()
            {
            }

            public WLO(int id, string sortName)
            {
                this.id = id;
                this.sortName = sortName;
            }

            public int NL
            {
                get
                {
                    return this.id;
                }
                set
                {
                    this.id = value;
                }
            }

            public string SortName
            {
                get
                {
                    return this.sortName;
                }
                set
                {
                    this.sortName = value;
                }
            }
        }

        /// <summary>
        /// Queued copy. It holds the song id, the device path the flush writes to, the KDN from
        /// which the flush opens its source stream, and an artwork bitmap that the flush disposes.
        /// </summary>
        public class QLO : SLO.LLO
        {
            private long songDBID;
            private string localFilePath;
            private KDN channelStream;
            public CFV Progress;
            private string iPodFilePath;
            private Bitmap songArtwork;
            private bool isForbidden;

            public QLO(long songDBID, string localFilePath, string iPodFilePath, KDN channelStream, Bitmap songArtwork, HFV jobResult) : base(jobResult)
            {
                this.songDBID = songDBID;
                this.localFilePath = localFilePath;
                this.channelStream = channelStream;
                this.iPodFilePath = iPodFilePath;
                this.songArtwork = songArtwork;
            }

            public long SongId
            {
                get
                {
                    return this.songDBID;
                }
            }

            public string LocalFilePath
            {
                get
                {
                    return this.localFilePath;
                }
            }

            public string DevicePath
            {
                get
                {
                    return this.iPodFilePath;
                }
            }

            public KDN SourceStream
            {
                get
                {
                    return this.channelStream;
                }
            }

            public Bitmap Artwork
            {
                get
                {
                    return this.songArtwork;
                }
            }

            public bool IsForbidden
            {
                get
                {
                    return this.isForbidden;
                }
                set
                {
                    this.isForbidden = value;
                }
            }
        }

        /// <summary>
        /// Forwards every HFV member to the wrapped job result and adds the PW event. PW is raised
        /// after the wrapped MW() has run, so handlers see the completed status.
        /// </summary>
        public class BLO : HFV, TFV
        {
            private HFV jobResult;
            public event EventHandler PW;

            public BLO(HFV jobResult)
            {
                this.jobResult = jobResult;
            }

            public void MW()
            {
                this.jobResult.MW();
                this.OnNotify(EventArgs.Empty);
            }

            public bool JW
            {
                get
                {
                    return this.jobResult.JW;
                }
            }

            public object AW
            {
                get
                {
                    return this.jobResult.AW;
                }
            }

            public string WL
            {
                get
                {
                    return this.jobResult.WL;
                }
                set
                {
                    this.jobResult.WL = value;
                }
            }

            public int TW
            {
                get
                {
                    return this.jobResult.TW;
                }
                set
                {
                    this.jobResult.TW = value;
                }
            }

            public PRN ZW
            {
                get
                {
                    return this.jobResult.ZW;
                }
                set
                {
                    this.jobResult.ZW = value;
                }
            }

            public void IW(int percent)
            {
                this.jobResult.IW(percent);
            }

            public int RW
            {
                get
                {
                    return this.jobResult.RW;
                }
            }

            protected virtual void OnNotify(EventArgs e)
            {
                // Copying the delegate to a local first means a handler removed on another thread
                // between the null check and the call can't cause a call on null.
                EventHandler handler = this.PW;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }
    }
}
