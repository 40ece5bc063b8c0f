/*
 * Drives an iPod-style device through queued tasks. These tasks load the track library from the
 * device database, rebuild playlists, push pending track changes, open and close the database
 * session and total storage usage. Each sync call builds a task, hands it to the primary or
 * secondary queue through LL, and returns it so the caller can follow its completion. The nested
 * tasks work directly on the owner's fields: LibraryLoadTask refills tracks and the three
 * distinct-value lists while holding the track list's SyncRoot, and RebuildTask clears those lists
 * and rebuilds playlists. Both tasks set syncState, which XW and SW read to decide whether a load
 * is still needed.
 */
using PELVEVIK;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using ZALRELIN.Device;

namespace A
{
	internal class JWO : DeviceTask, SNP, LRN, NUV, PJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
	{
		/// <summary>
		/// get all the allow file types
		/// </summary>
		internal static String[] pa = new string[] { "mp4","mp4v","mov"};
		public JWO(JUV device, IBO primaryStore, IBO secondaryStore) : base(device, primaryStore, secondaryStore)
		{
            // Both collections are built here, before any task is queued, because every task reads
            // them through owner.
            tracks = new AWO(this);
			items = new iPodPlaylistCollection(this, primaryStore, secondaryStore);
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Disposal runs base cleanup first, then disposes the database only on an explicit
			// dispose and only when the database exists.
			if (disposing && (base.Database != null))
			{
				base.Database.Dispose();
			}
		}
		/// <summary>
		/// Audio and Playlist share EQO.rz, Unknown and Podcast use the static pa array, and the
		/// four video categories use PQO.qw. Any other category, including Video, gets an empty
		/// array. The pa array handed out is the shared static instance, so changing it affects
		/// every caller.
		/// </summary>
		public string[] CS(MediaCategoryType category)
		{
			switch (category)
			{
				case MediaCategoryType.Audio:
					return EQO.rz;
				case MediaCategoryType.Playlist:
					return EQO.rz;
				case MediaCategoryType.Unknown:
					return pa;
				case MediaCategoryType.Podcast:
					return pa;
				case MediaCategoryType.Movie:
				case MediaCategoryType.MusicVideo:
				case MediaCategoryType.TVShow:
				case MediaCategoryType.iTunesU:
					return PQO.qw;
				default:
					return new string[0];
			}
		}
		/// <summary>
		/// The media type starts as Video and only the listed categories change it. For example,
		/// Podcast with a Video source stays Video, while Podcast with an Audio source becomes
		/// Audio. Categories that are not listed, such as Video, keep the Video default.
		/// </summary>
		public JXP US(MediaType sourceType, MediaCategoryType category)
		{
			MediaType mediaType = MediaType.Video;
			switch (category)
			{
				case MediaCategoryType.Audio:
				case MediaCategoryType.Playlist:
					mediaType = MediaType.Audio;
                    break;
				case MediaCategoryType.Unknown:
				case MediaCategoryType.Podcast:
                    if (sourceType == MediaType.Audio)
                        mediaType = MediaType.Audio;
					break;
				case MediaCategoryType.Movie:
				case MediaCategoryType.MusicVideo:
				case MediaCategoryType.TVShow:
				case MediaCategoryType.iTunesU:
					mediaType = MediaType.Video;
                    break;
			}
            return MNS.DL(context.AW.ScreenSize, mediaType, HOB.iPod);
		}
		public JXP AW
		{
			get
			{
				return MNS.DL(context.AW.ScreenSize, MediaType.Video, HOB.iPod);
			}
		}
		public NNP TW
		{
			get
			{
				return NNP.AppleIPod;
			}
		}
		public string[] JW
		{
			get
			{
				return pa;
			}
		}
		
		
		public XJN I(SyncCompletedHandler handler, object state)
		{
			// syncState is set to Running before the load is queued, so XW and SW see a load in
			// progress even before the task runs.
			syncState = EIN.Running;
			LibraryLoadTask items = CreateLibraryLoad(handler, state);
			primary.LL(items);
			return items;
		}

		private LibraryLoadTask CreateLibraryLoad(SyncCompletedHandler handler, object state)
		{
			return new LibraryLoadTask(this, handler, state);
		}
		public XJN LL(SyncCompletedHandler handler, object state)
		{
			return LL(handler, null, state);
		}
		public XJN LL(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
		{
			// Every pending track change becomes one item of the batch, but for an upload that KL
			// has queued already; the batch start and end events open and close the device session
			// around them.
			KFV XfvSpl = CreateChangeSync(handler, itemHandler, state);
			secondary.LL(XfvSpl);
			return XfvSpl;
		}
		private KFV CreateChangeSync(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
		{
			KFV Xfv = new KFV(handler, state);
            // EW ends the batch and YW starts it; the handlers call Database.Z and Database.DL
            // respectively.
            Xfv.EW += new EventHandler(this.OnBatchEnded);
			Xfv.YW += new EventHandler(this.OnBatchStarted);
			iPodTrack changedItem;
			iPodTrack[] changedItems = tracks.GetChanges();
			for (int index = 0; index < changedItems.Length; index++)
			{
				changedItem = changedItems[index];
				// JU is called for every changed track, including the Uploading ones whose job is
				// then not added to the batch.
				YFV job = changedItem.JU(itemHandler, state);
				if ((changedItem.GL & BNP.Uploading) != BNP.Uploading)
				{
					Xfv.YV(job);
				}
			}
			return Xfv;
		}
		private void OnBatchStarted(object sender, EventArgs e)
		{
			base.Database.DL();
		}
		private void OnBatchEnded(object sender, EventArgs e)
		{
			base.Database.Z();
		}
		public XJN SW(SyncCompletedHandler handler, object state)
		{
            // Once a library load has completed, only a rebuild is queued. Otherwise a batch runs
            // a fresh library load and then the rebuild, both with null handlers, so only the
            // batch's own handler reports completion.
            if (syncState == EIN.Completed)
            {
                YFV tfv=yo(handler, state);
                secondary.LL((RBO)tfv);
                return tfv;
            }
			
			KFV Xfv=new KFV(handler, state);
            Xfv.YV(CreateLibraryLoad(null, null));
            Xfv.YV(yo(null, null));
			base.Secondary.LL(Xfv);
            return Xfv;
		}
        public YFV yo(SyncCompletedHandler handler, object state)
		{
			// The task is only created here; callers must queue it themselves, as SW does.
			RebuildTask rebuild=new RebuildTask(this, handler, state);
			return rebuild;
		}
		public XJN XW(SJP type, SyncCompletedHandler handler, object state)
		{
			switch (type)
			{
				// SJP.I and SJP.Z both load the library. If syncState is already Completed, they
				// return a VJN built with true instead of queuing another load.
				case SJP.I:
				case SJP.Z:
                    if (SyncState == EIN.Completed)
                    {
                        return new VJN(true, handler, state);
                    }
                    return I(handler, state);
				case SJP.DL:
					return SW(handler, state);
				default:
                    // Any type other than I, Z or DL throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("SychronizingType");
			}
		}
        public XJN NW(SJP type, SyncCompletedHandler handler, object state)
		{
			return null;

		}
        public int BM
        {
            get {
                return 50;
            }
        }

        public bool OM()
        {
            // The task is queued on the secondary queue, and true is returned at once, before the
            // session is actually closed.
            EndSessionTask terminateSyncFeedback = new EndSessionTask(this, null);
            secondary.LL(terminateSyncFeedback);
            return true;
        }
        public void PM()
        {
            throw new NotImplementedException();
        }
        public XJN SM(SyncCompletedHandler handler, object state)
        {
            // The task is queued on the secondary queue; when it runs, it calls Database.DL, the
            // same call the change batch's start event makes.
            BeginSessionTask beginTask = new BeginSessionTask(this, handler, state);
			secondary.LL(beginTask);
			return beginTask;
        }
		public XJN UC(SyncCompletedHandler handler)
		{
			// The usage total is computed on the primary queue, and RM keeps the previous MUV
			// until the task finishes.
			UsageTask usageTask = new UsageTask(this, handler);
			primary.LL(usageTask);
			return usageTask;
		}

        /// <summary>
        /// AU is not the full inverse of this mapping. Movie and Video both map to LDO.LL, which AU
        /// maps back to Movie; iTunesU maps to LDO.SL, which AU maps back to iTunesU. Any category
        /// not listed here throws InvalidCastException.
        /// </summary>
        public static LDO JU(MediaCategoryType category)
		{
			switch (category)
			{
				case MediaCategoryType.Audio:
					return LDO.DL;
				case MediaCategoryType.Movie:
					return LDO.LL;
				case MediaCategoryType.Video:
					return LDO.LL;
				case MediaCategoryType.Unknown:
					return LDO.WL;
				case MediaCategoryType.Playlist:
					return LDO.QL;
				case MediaCategoryType.Podcast:
					return LDO.BL;
				case MediaCategoryType.MusicVideo:
					return LDO.VL;
				case MediaCategoryType.TVShow:
					return LDO.OL;
				case MediaCategoryType.iTunesU:
					return LDO.SL;
			}
			throw new InvalidCastException();
		}

        /// <summary>
        /// LDO.Z, which the cover-art import uses, is not listed here, so passing it throws
        /// InvalidCastException.
        /// </summary>
        public static MediaCategoryType AU(LDO kind)
		{
			switch (kind)
			{
				case LDO.DL:
					return MediaCategoryType.Audio;
				case LDO.LL:
					return MediaCategoryType.Movie;
				case LDO.WL:
					return MediaCategoryType.Unknown;
				case LDO.QL:
					return MediaCategoryType.Playlist;
				case LDO.BL:
					return MediaCategoryType.Podcast;
				case LDO.VL:
					return MediaCategoryType.MusicVideo;
				case LDO.OL:
					return MediaCategoryType.TVShow;
				case LDO.SL:
					return MediaCategoryType.iTunesU;
			}
			throw new InvalidCastException();
		}

        /// <summary>
        /// Unlike the other two mappings, an unknown WDO value does not throw; it returns
        /// MediaType.Unknown.
        /// </summary>
        public static MediaType JU(WDO kind)
		{
			switch (kind)
			{
                case WDO.Z:
					return MediaType.Audio;
				case WDO.LL:
					return MediaType.Picture;
				case WDO.DL:
					return MediaType.Video;
			}
			return MediaType.Unknown;
		}

		internal iPodCategoryCollection FS
		{
			get
			{
				// The category collection is created on first access and the same instance is
				// returned afterwards.
				if (schemaAdapter == null)
				{
					schemaAdapter = new iPodCategoryCollection(this);
				}
				return schemaAdapter;
			}
		}
		RNP SNP.FS
		{
			get
			{
				return FS;
			}
		}
		public INP KS
		{
			get
			{
				return tracks;
			}
		}
		public YJP DX
		{
			get
			{
				return items;
			}
		}
		public PAP LX
		{
			get
			{
				return lxValues;
			}
		}
		public PAP WX
		{
			get
			{
				return wxValues;
			}
		}
		public PAP QX
		{
			get
			{
				return qxValues;
			}
		}
		public UIN WL
		{
			get
			{
				return supportLevel;
			}
		}
		public EIN SyncState
		{
			get
			{
				return syncState;
			}
		}
		public int SyncVersion
		{
            get
            {
                // The track list is read through PKQ, so AWO must implement PKQ or this cast
                // throws InvalidCastException.
                return ((PKQ)tracks).AU;
            }
		}
		public MUV RM
		{
			get
			{
				return usage;
			}
		}
		public KIN DL
		{
			get
			{
				return base.Database.PW;
			}
		}
		private iPodCategoryCollection schemaAdapter;
		/// <summary>
		/// LibraryLoadTask clears and refills this list while holding its SyncRoot; other code
		/// reaching tracks does not take that lock.
		/// </summary>
		private AWO tracks;
		private iPodPlaylistCollection items;
		private const UIN supportLevel = UIN.VideoOnly;
		/// <summary>
		/// The three value lists hold the distinct non-empty LI, WI and QI strings of the loaded
		/// tracks. LibraryLoadTask rebuilds them and RebuildTask clears them.
		/// </summary>
		private LBO lxValues = new LBO();
		private LBO wxValues = new LBO();
		private LBO qxValues = new LBO();
		private EIN syncState;
		/// <summary>
		/// UsageTask replaces this object rather than updating it.
		/// </summary>
		private MUV usage = new MUV();
		private class EndSessionTask : EFV
		{
			public EndSessionTask(JWO owner, SyncCompletedHandler handler) : base(owner, null, handler)
			{
				this.owner = owner;
			}
			/// <summary>
			/// Calls Database.Z and then MW, which completes the task, so the handler only runs
			/// once the close call has returned.
			/// </summary>
			protected override void UW()
			{
				((DeviceTask)owner).Database.Z();
				MW();
			}
			private JWO owner;
		}
		private class BeginSessionTask : EFV
		{
			public BeginSessionTask(JWO owner, SyncCompletedHandler handler, object state) : base(owner, state, handler)
			{
				this.owner = owner;
			}
			protected override void UW()
			{
				((DeviceTask)owner).Database.DL();
				MW();
			}
			private JWO owner;
		}
        private class CoverArtImportTask : EFV
		{
			public CoverArtImportTask(JWO owner, SyncCompletedHandler handler, object state) : base(owner, state, handler)
			{
				this.owner = owner;
			}
			/// <summary>
			/// Looks for images under an AIRTUNES folder below the root directory of the first
			/// entry in onj.VW.DB.FY.VW, and writes each image through VUV. MW is reached on every
			/// normal path, including when no entry, folder or image exists.
			/// </summary>
			protected override void UW()
			{
                JUV onj = owner.Context;
                if (onj.VW.DB.FY.VW.Length > 0)
                {
                    String dir = onj.VW.DB.FY.VW[0].RootDirectory.Name;
                    String coverArtDir = Path.Combine(dir, "AIRTUNES");
                    String[] sourceFiles = FindImageFiles(coverArtDir);
                    if (sourceFiles != null)
                    {
                        if (sourceFiles.Length > 0)
                        {
                            YCV parameter;
                            // No image is processed when VUV.I returns false.
                            if (VUV.I(1, onj.ZW.XL, String.Empty, onj.ZW.VL, out parameter))
                            {
                                // Progress is reported after each file, failed ones included. For
                                // example, with 4 files step is 25, so IW receives 25, 50, 75 and
                                // 100.
                                double step = 100.0 / sourceFiles.Length;
                                int updatedCovers = 1;
                                // Ids are consecutive from the value returned by MediaFileHelper.NewRandomId, one per
                                // file, including files that fail to load.
                                long TrackId = MediaFileHelper.NewRandomId();
                                List<String> fileNames = new List<String>();
                                foreach (String file in sourceFiles)
                                {
                                    DeviceTrack info = LoadCoverArt(TrackId, file, dir, fileNames);
                                    if (info != null)
                                        VUV.I(parameter, info, info.DI);
                                    IW((int)(updatedCovers * step));
                                    updatedCovers++;
                                    TrackId++;
                                }

                            }
                        }
                    }
                }
                MW();
			}
            /// <summary>
            /// Any exception while opening or parsing the file is logged and null is returned, so
            /// one bad image does not stop the loop. fileNames is the same list for every file of
            /// one run.
            /// </summary>
            private DeviceTrack LoadCoverArt(long trackId, String path, String rootDir, List<String> fileNames)
            {
                try
                {
                    String fileName=Path.GetFileName(path);

                    Bitmap resultBmp;
                    DeviceTrack info= new DeviceTrack();
                    info.NL=trackId;
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        CCV.I(info, fileName, stream, LDO.Z, rootDir, fileNames, out resultBmp);
                        stream.Close();
                    }
                    return info;
                }
                catch (Exception E)
                {
                    JKN.I("Failed to load cover art image", E);
                }
                return null;
                
            }
			private String[] FindImageFiles(String directory)
            {
                try
                {
                    // Returns null when the directory does not exist or the search throws, and an
                    // empty array when it exists but holds no matching files; the caller checks
                    // both cases.
                    if (Directory.Exists(directory))
                    {
                        List<String> results = new List<string>();
                        var allowfiles = new String[] { 
                            "*.jpeg",
                            "*.jpg",
                            "*.png",
                            "*.bmp",
                            "*.gif",
                            "*.tiff",
                            "*.tif"
                        };
                        foreach (String pattern in allowfiles)
                        {
                            // Each pattern searches every subfolder as well as the directory
                            // itself.
                            String[] files = Directory.GetFiles(directory, pattern, SearchOption.AllDirectories);
                            if (files != null)
                            {
                                if (files.Length > 0)
                                    results.AddRange(files);
                            }
                        }
                        return results.ToArray();
                    }
                }
                catch (Exception E)
                {
                    JKN.I("Failed to search cover art images", E);
                }
                return null;
            }
			private JWO owner;
		}
        
		
		private class LibraryLoadTask : EFV
		{
			public LibraryLoadTask(JWO owner, SyncCompletedHandler handler, object state) : base(owner, state, handler)
			{
				this.owner = owner;
			}
			protected override void UW()
			{
				// pdo.LL being true means the database is already loaded. In that case the task
				// completes at once with Completed and the track list is left untouched.
				PDO pdo = ((DeviceTask)owner).Database;
				ZW = PRN.Success;
				if (pdo.LL)
				{
					owner.syncState = EIN.Completed;
					MW();
					return;
				}
				CFV progress = new CFV(this, 2);
				// If pdo.I fails, the state becomes NOTREADY and then the task completes, without
				// touching the track list.
				if (!((ZUV)pdo).I(progress))
				{
					owner.syncState = EIN.Failed;
					MW();
					return;
				}
				// pdo.WL is paired with pdo.QL in the outer finally, which runs on every path
				// after this point, including the early returns and the catch.
				pdo.WL();
				try
				{
                    System.Threading.Monitor.Enter(owner.tracks.SyncRoot);
					try
					{
						Dictionary<long, iPodTrack> dictionary = new Dictionary<long, iPodTrack>();
						Dictionary<long, iPodTrack> dictionary2 = new Dictionary<long, iPodTrack>();
						// Tracks flagged New or Uploading are set aside by id before the
						// list is cleared (a new track whose upload is queued once, as New), so
						// device entries with the same id are skipped and the held objects are
						// re-added afterwards. Dictionary.Add throws on a
						// duplicate id, which lands in the outer catch and leaves the state
						// NOTREADY.
						for (int i = owner.tracks.Count - 1; i >= 0; i--)
						{
                            iPodTrack item = owner.tracks[i] as iPodTrack;
							if ((item.GL & BNP.New) == BNP.New)
							{
								dictionary.Add(item.NL, item);
							}
							else if ((item.GL & BNP.Uploading) == BNP.Uploading)
							{
								dictionary2.Add(item.NL, item);
							}
						}
                        owner.tracks.ListClear();
						owner.wxValues.Clear();
						owner.lxValues.Clear();
						owner.qxValues.Clear();
						// These dictionaries start empty on each load and record which strings
						// have already gone into lxValues, wxValues and qxValues.
						Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
						Dictionary<string, string> dictionary4 = new Dictionary<string, string>();
						Dictionary<string, string> dictionary5 = new Dictionary<string, string>();
						LDO ldo = pdo.VW();
						BDO[] array = pdo.PL(ldo);
						// If GFV.I returns true, the load stops with syncState None. The finally
						// blocks still release the lock and call pdo.QL, but this path does not
						// reach MW.
						if (GFV.I(progress, 10))
						{
							progress.YV();
							owner.syncState = EIN.None;
							return;
						}
						foreach (BDO bdo in array)
						{
							// Device entries whose id matches a held-back track are skipped, so
							// the held object replaces the device copy.
							if (!dictionary2.ContainsKey(bdo.NL))
							{
								if (!dictionary.ContainsKey(bdo.NL))
								{
									iPodTrack track = new iPodTrack(bdo);
									owner.tracks.Add(track);
									// DH is called only after the track has been added, and only
									// for tracks built from device entries.
									track.DH();
									AddDistinct(bdo.LI, dictionary3, owner.lxValues);
									AddDistinct(bdo.WI, dictionary4, owner.wxValues);
									AddDistinct(bdo.QI, dictionary5, owner.qxValues);
								}
							}
						}
						if (GFV.I(progress, 60))
						{
							progress.YV();
							owner.syncState = EIN.None;
							return;
						}
						// Held-back items are appended after the device tracks, and those marked
						// Deleted are dropped. New items come before Uploading items.
						foreach (KeyValuePair<long, iPodTrack> keyValuePair in dictionary)
						{
							if (keyValuePair.Value.WY != RKQ.Deleted)
							{
                                owner.tracks.ListAdd(keyValuePair.Value);
								AddDistinct(keyValuePair.Value.LI, dictionary3, owner.lxValues);
								AddDistinct(keyValuePair.Value.WI, dictionary4, owner.wxValues);
								AddDistinct(keyValuePair.Value.QI, dictionary5, owner.qxValues);
							}
						}
						foreach (KeyValuePair<long, iPodTrack> keyValuePair2 in dictionary2)
						{
							if (keyValuePair2.Value.WY != RKQ.Deleted)
							{
                                owner.tracks.ListAdd(keyValuePair2.Value);
								AddDistinct(keyValuePair2.Value.LI, dictionary3, owner.lxValues);
								AddDistinct(keyValuePair2.Value.WI, dictionary4, owner.wxValues);
								AddDistinct(keyValuePair2.Value.QI, dictionary5, owner.qxValues);
							}
						}
					}
					finally
					{
                        System.Threading.Monitor.Exit(owner.tracks.SyncRoot);
					}
				}
				catch (Exception E)
				{
                    // On any failure, the task logs the message, marks both the result and
                    // syncState as failed, and completes. The outer finally then still calls
                    // pdo.QL.
                    JKN.I(string.Format("Sync Error:{0}", E.Message), MKN.Error);
					ZW = PRN.Failure;
					owner.syncState = EIN.Failed;
					MW();
					return;
				}
				finally
				{
					pdo.QL();
				}
				owner.syncState = EIN.Completed;
				MW();
			}
			/// <summary>
			/// Null and empty strings are ignored. Matching uses the dictionary's default ordinal,
			/// case-sensitive comparer, so "Rock" and "rock" become two entries. Each new value is
			/// added with id 0.
			/// </summary>
			private void AddDistinct(string value, Dictionary<string, string> seen, LBO target)
			{
				if (!string.IsNullOrEmpty(value))
				{
					string text;
					if (!seen.TryGetValue(value, out text))
					{
						seen.Add(value, value);
						WBO Wbo = new WBO(0L, value);
						target.Z(Wbo);
					}
				}
			}
			protected override void GW(EventArgs e)
			{
				// JU is called on the track list before base.GW runs.
				int count = ((PKQ)this.owner.tracks).JU();
				base.GW(e);
			}
			private JWO owner;
		}
		private class RebuildTask : EFV
		{
			/// <summary>
			/// The base constructor runs before this body, so it receives a null owner before the
			/// null check throws.
			/// </summary>
			public RebuildTask(JWO owner, SyncCompletedHandler handler, object state) : base(owner, state, handler)
			{
				if (owner == null)
				{
					throw new ArgumentNullException("owner");
				}
				this.owner = owner;
				device = owner.Context;
			}
			protected override void UW()
			{
				owner.syncState = EIN.Running;
                // Playlists and value lists are emptied before the database is read again; the
                // track list itself is kept.
                owner.items.ListClear();
				owner.wxValues.Clear();
				owner.lxValues.Clear();
				owner.qxValues.Clear();
				owner.items.Clear();
				PDO pdo = ((DeviceTask)owner).Database;
				try
				{
					// pdo.Z is called before reading and pdo.DL in the finally, the reverse of the
					// order used by the change batch's start and end events.
					pdo.Z();
					ODO[] entries = pdo.ZL();
					for (int i = 0; i < entries.Length; i++)
					{
						ODO Odo = entries[i];
						// Entries whose OL flag is set are left alone; UL is called on each of the
						// others.
						if (Odo.OL)
						{
							continue;
                        }
                        bool flag = pdo.UL(Odo.I, ZFV.YV);
					}
					// This task is passed to pdo.OL; UW does not call MW itself, so the result
					// read in GW is whatever ZW holds at completion.
					pdo.OL(pdo.VW(), this);
				}
				finally
				{
					pdo.DL();
				}
			}
			/// <summary>
			/// The final state depends on the task result: success accepts the item changes and
			/// sets Completed, anything else sets Failed.
			/// </summary>
			protected override void GW(EventArgs e)
			{
                if (ZW == PRN.Success)
				{
					owner.syncState = EIN.Completed;
                    owner.items.AcceptChanges();
                    owner.items.AcceptChanges();
				}
				else
				{
					owner.syncState = EIN.Failed;
				}
				base.GW(e);
			}
			private JWO owner;
			private JUV device;
		}
		private class UsageTask : EFV
		{
			public UsageTask(JWO owner, SyncCompletedHandler handler) : base(owner, null, handler)
			{
				this.owner = owner;
            }
            protected override void UW()
            {
                int num = 0;
                long num2 = 0L;
                PDO pdo = ((DeviceTask)owner).Database;
                // A new ZFV is passed to pdo.I, and its returned result is not checked before the
                // totals are read.
                bool flag = ((ZUV)pdo).I(new ZFV());
                foreach (iPodCategory Qxo in owner.FS)
                {
                    int num3;
                    long num4;
                    // JWO.JU throws InvalidCastException for an unmapped category. The exception
                    // then leaves UW with usage unchanged.
                    pdo.BL(out num3, JWO.JU(Qxo.XX));
                    pdo.VL(out num4, JWO.JU(Qxo.XX), new ZFV());
                    // The category totals are summed: for example, counts of 3 and 5 give 8, and
                    // sizes of 100 and 250 give 350.
                    num += num3;
                    num2 += num4;
                }
                owner.usage = new MUV(num, num2);
                MW();
            }
			private JWO owner;
		}
	}
}
