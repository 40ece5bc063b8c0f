/*
 * Keeps a local working copy of a device's database files in a per-device temp directory, reads
 * them into library, artwork and photo database objects, and writes batched changes back to the
 * device. The constructor resolves the device paths under the root and empties the temp directory.
 * I(force, progress) then copies the database, thumbnail, artwork and photo files down, parses
 * them and opens the library accessor; it must run before the query and edit methods, because it
 * creates library. The edit methods wrap their library calls between Z() and DL(). Z() raises
 * updateDepth and blocks refreshes. When the outermost DL() brings the depth back to zero, it
 * pushes queued uploads, playlist thumbnails, a rebuilt database, artwork and the photo database
 * to the device, then clears the queues. The modified flag, the id caches and refreshAllowed are
 * the state these calls share.
 */
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// the IPod
	/// </summary>
	internal partial class WWO
			: PDO, ZUV, System.IDisposable
	{
		#region Don'Touch.preprocess

		/// <summary>
		/// Fields get their defaults before the argument check, which throws ArgumentException when
		/// deviceInfo is null or root is null or empty. The three device paths start relative and
		/// are joined to root here, while photoThumbDir stays relative and is joined where it is
		/// used. The temp directory comes from KEN.I with the device's VL value; it is deleted
		/// recursively and created again so each instance starts with an empty working copy, and
		/// any IO error there is only logged.
		/// </summary>
		public WWO(ZDO deviceInfo, string root)
		{
			// Status starts as the raw value 3; ReportFailure later clears or sets the KIN.I flag
			// in it, and PW returns it.
			status = (KIN)3;
			iTunesDbDir = UBO.I(18176);
			photoDbPath = UBO.I(16778);
			artworkDir = UBO.I(17037);
			photoThumbDir = UBO.I(18257);
			// The order of these six names matters, because RebuildITunesDatabase reads entries 4
			// and 5 by index.
			string[] names = HOO.I(6);
			names[0] = UBO.I(1627);
			names[1] = UBO.I(18298);
			names[2] = UBO.I(18321);
			names[3] = UBO.I(1602);
			names[4] = UBO.I(2122);
			names[5] = UBO.I(2151);
			dbFileNames = names;
			artworkLoaded = true;
			mediaIds = new System.Collections.Generic.List<long>();
			artworkNames = new System.Collections.Generic.List<string>();
			refreshAllowed = true;
			playlistIds = new System.Collections.Generic.List<long>();
			mediaLocations = new System.Collections.Generic.List<string>();
			if (deviceInfo == null || string.IsNullOrEmpty(root))
			{
				throw new System.ArgumentException(UBO.I(18344));
			}
			device = deviceInfo;
			rootPath = root;
			iTunesDbDir = System.IO.Path.Combine(root, iTunesDbDir);
			photoDbPath = System.IO.Path.Combine(root, photoDbPath);
			artworkDir = System.IO.Path.Combine(root, artworkDir);
			fileSystem = device.EL;
			tempDir = KEN.I(OBO.I,
				deviceInfo.VL,
				UBO.I(18361));
			localArtworkDir = System.IO.Path.Combine(tempDir, UBO.I(18380));
			localPhotoDbPath = System.IO.Path.Combine(tempDir, UBO.I(18395));
			try
			{
				if (System.IO.Directory.Exists(tempDir))
				{
					System.IO.DirectoryInfo tempDirInfo =
						new System.IO.DirectoryInfo(tempDir);
					tempDirInfo.Delete(true);

				}
				System.IO.DirectoryInfo createdDir =
					System.IO.Directory.CreateDirectory(tempDir);
			}
			catch (System.Exception ex)
			{
				JKN.I(ex.Message, MKN.Error);
			}
		}
		#endregion

		#region Don'Touch

		/// <summary>
		/// Copy database file from device and read it.
		/// <remarks>
		/// when sync files to the device, it will be called.
		/// </remarks>
		/// </summary>
		/// <returns>execute state</returns>
		public bool I(HFV progress)
		{
			// Passes force as false, so this overload returns early when the last refresh was
			// within 5000 ms.
			return this.I(false, progress);
		}
		/// <summary>
		/// Copy database file from device and read it.
		/// <remarks>
		/// when sync files to the device, it will be called.
		/// </remarks>
		/// </summary>
		/// <param name="force">whether to update forcefully</param>
		/// <returns>excption state</returns>
		public bool I(bool force, HFV progress)
		{
			#region If the thread is cancled, exit.
			if (progress != null)
			{
				// When CheckRandomly returns false, the refresh stops with false before any file
				// is touched.
				if (!MediaFileHelper.CheckRandomly(progress, 30, 50))
				{
					return false;
				}
			}
			#endregion

			#region Update the local database files when necessary, or return.
			// Skips the refresh, but restamps the tick and returns true, in three cases: it is not
			// forced and 5000 ms or less have passed (last refresh at tick 100000, call at 103000:
			// difference 3000, skipped); queued changes are still waiting (LL); or a Z() batch is
			// open.
			if ((!force &&
					System.Environment.TickCount - lastRefreshTick <= 5000) ||
				(LL || !refreshAllowed))
			{
				lastRefreshTick = System.Environment.TickCount;
				return true;
			}
			lastRefreshTick = System.Environment.TickCount;
			#endregion

			//create the database accessor for current device.
			if (library == null)
			{
				// The accessor is created on the first real refresh; GetGeneration throws for DW
				// values other than 16, 17 or 18, so that first refresh fails for such devices.
				// The accessor is closed before its temp directory is reworked and is opened again
				// by library.Open once the files have been copied in.
				library = new WWO.HLO(tempDir, dbFileNames, rootPath, fileSystem, GetGeneration(device));
			}
			library.Close();
			//rebuild local temp directory.
			try
			{
				if (System.IO.Directory.Exists(tempDir))
				{
					System.IO.DirectoryInfo tempDirInfo =
						new System.IO.DirectoryInfo(tempDir);
					tempDirInfo.Delete(true);
				}
				else
				{
					System.IO.DirectoryInfo createdDir =
						System.IO.Directory.CreateDirectory(tempDir);
				}
			}
			catch (System.Exception ex)
			{
				JKN.I(ex.Message, MKN.Error);
			}

			// fileIndex starts at 1 for the first file, so the progress values passed to GFV.I are
			// 65, 70, …, 90 for the six names; a true result ends the refresh with false.
			int fileIndex = 0;

			foreach (string fileName in dbFileNames)
			{
				fileIndex++;
				#region If the thread is cancled, exit.
				if (progress != null)
				{
					if (GFV.I(progress, 60 + fileIndex * 5))
					{
						return false;
					}
				}
				#endregion
				//copy database file to local temp directory.
				if (fileSystem.SL(System.IO.Path.Combine(iTunesDbDir, fileName)))
				{
					if (!MDO.Z(fileSystem,
						System.IO.Path.Combine(iTunesDbDir, fileName),
						System.IO.Path.Combine(tempDir, fileName),
						(HFV)new ZFV()))
					{
						JKN.I(LVO.I(UBO.I(17220),
							fileName), MKN.Error);
					}
				}
				else
				{
					return ReportFailure(progress, UBO.I(17269),
						(VSV)(65536 | 1));
				}
			}

			// Thumbnail files that match the pattern and name prefix are copied flat into tempDir,
			// which is where DL later looks for them by name.
			string thumbDir = System.IO.Path.Combine(rootPath,
				photoThumbDir);
			if (System.IO.Directory.Exists(thumbDir))
			{
				System.IO.DirectoryInfo thumbDirInfo =
					new System.IO.DirectoryInfo(thumbDir);

				foreach (System.IO.FileInfo thumbFile in
					thumbDirInfo.GetFiles(UBO.I(17322),
					System.IO.SearchOption.TopDirectoryOnly))
				{
					if (thumbFile.Name.StartsWith(
						UBO.I(17337)))
					{
						if (!MDO.Z(fileSystem,
						thumbFile.FullName,
						System.IO.Path.Combine(tempDir,
						thumbFile.Name),
						(HFV)new ZFV()))
						{
							JKN.I(UBO.I(17356),
								MKN.Error);
						}
					}
				}
			}

			// When the artwork database file is missing on the device, a new COM instance is
			// created after the old one is released, initialised for the device's DW value and
			// written to the device; if initialisation fails, the refresh fails with 65537.
			if (!System.IO.Directory.Exists(artworkDir))
			{
				bool created = fileSystem.BL(artworkDir);
			}
			if (!fileSystem.SL(System.IO.Path.Combine(artworkDir,
				UBO.I(13682))))
			{
				if (artworkDb != null)
				{
					int refCount = System.Runtime.InteropServices.Marshal.ReleaseComObject(artworkDb);
				}
				artworkDb = PPO.I(FCV.I(
					System.Type.GetTypeFromHandle(NVO.I())));
				if (EDO.I(artworkDb, device.DW))
				{
					using (System.IO.Stream artworkStream =
						fileSystem.Z(
						System.IO.Path.Combine(artworkDir, UBO.I(13682)),
						CUV.LL))
					{
						bool written = EDO.I(artworkDb, artworkStream);
						artworkStream.Close();
					}
				}
				else
				{
					return ReportFailure(progress, UBO.I(17411),
						(VSV)(65536 | 1));
				}
			}
			// Every matching artwork file is mirrored into localArtworkDir, and
			// LoadArtworkDatabase then parses the local copy, not the device file.
			if (System.IO.Directory.Exists(artworkDir))
			{
				System.IO.DirectoryInfo artworkDirInfo =
					new System.IO.DirectoryInfo(artworkDir);

				foreach (System.IO.FileInfo artworkFile in
					artworkDirInfo.GetFiles(UBO.I(12452),
					System.IO.SearchOption.TopDirectoryOnly))
				{
					if (!MDO.Z(fileSystem, artworkFile.FullName,
						System.IO.Path.Combine(localArtworkDir, artworkFile.Name),
						(HFV)new ZFV()))
					{
						JKN.I(UBO.I(17454),
							MKN.Error);
					}
				}
				LoadArtworkDatabase(ref artworkDb);
			}


			// The library is opened only after all its files are in place. At least one playlist
			// must report PL as true, or the refresh fails with 65537; the progress flags are ORed
			// first and then overwritten by ReportFailure with the same code.
			library.Open();

			if (!HasValidPlaylist())
			{
				if (progress != null)
				{
					progress.TW = progress.TW | (65536 | 1);
					progress.WL = UBO.I(17499);
				}
				return ReportFailure(progress, UBO.I(17499), (VSV)(65536 | 1));
			}
			//copy photo database file to local temp directory.
			bool regenerated = false;
			// Runs at most twice. The first pass reads the copied photo database and checks it
			// with VUV.I. If that fails, or the file is absent, a new database is generated once
			// and the loop repeats. A second failure returns code 65538 (65536 | 2).
			while (true)
			{

				bool loaded = false;
				if (System.IO.File.Exists(photoDbPath))
				{
					if (!MDO.Z(fileSystem, photoDbPath,
					localPhotoDbPath,
					(HFV)new ZFV()))
					{
						JKN.I(UBO.I(17556), MKN.Error);
					}
					if (photoDb != null)
					{
						// The previous photo database instance is handed to VUV.vy and replaced
						// with FVO.I before the new read, so the old one is not used again.
						VUV.vy(photoDb);
						photoDb = FVO.I;
					}
					loaded = ReadPhotoDatabase(out photoDb);
					// Dumps the loaded photo database to tempDir only when bit 2 of the log level
					// is set.
					if (((int)JKN.Level & 2) == 2)//to report debug info
					{
						DumpPhotoDatabase(UBO.I(17605));
					}
					long result;
					if (!VUV.I(photoDb, out result))
					{
						loaded = false;
					}
				}
				if (!loaded)
				{
					if (!regenerated)
					{
						regenerated = true;
						//if failed, generate new photo database file
						photoDb = VUV.I(this, device, photoDbPath);
						if (photoDb != null)
						{
							continue;
						}
					}
					return ReportFailure(progress, UBO.I(17636)
						, (VSV)(65536 | 2));
				}
				break;
			}




			// Restamping here means an unforced call within the next 5000 ms returns early without
			// copying anything again.
			lastRefreshTick = System.Environment.TickCount;
			if (progress != null)
			{
				progress.MW();
			}
			return true;
		}

		#region IKM Failures

		/// <summary>
		/// Calls ZL, which also seeds playlistIds on its first call while that list is empty.
		/// </summary>
		private bool HasValidPlaylist()
		{
			foreach (ODO playlist in ZL())
			{
				if (playlist.PL)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the whole local artwork database into artworkDbData, releases the caller's COM
		/// instance and creates a new one through ref, then parses the bytes; the int casts limit
		/// the file to under 2 GB. A return of 0 from DL counts as success: the image names are
		/// collected and normalised, a copy of the bytes is saved in tempDir, and artworkLoaded
		/// becomes true. Any other return sets it to false. FileMode.Open throws when the local
		/// file does not exist.
		/// </summary>
		private void LoadArtworkDatabase(ref ACV database)
		{
			using (System.IO.Stream artworkStream =
				new System.IO.FileStream(
					System.IO.Path.Combine(localArtworkDir, UBO.I(13682)),
					System.IO.FileMode.Open,
					System.IO.FileAccess.Read))
			{
				artworkDbData = QVO.I((int)artworkStream.Length);
				int bytesRead = artworkStream.Read(artworkDbData, 0, (int)artworkStream.Length);
				if (database != null)
				{
					int refCount = System.Runtime.InteropServices.Marshal.ReleaseComObject(database);
				}
				database = PPO.I(FCV.I(
					System.Type.GetTypeFromHandle(
						NVO.I())));
				if (database.DL(artworkDbData, (int)OVO.I(artworkDbData)) == 0)
				{
					string[] names;
					EDO.I(database, out names);
					artworkNames.Clear();
					artworkNames.AddRange(names);
					// ConvertAll builds a new list, so the field is replaced rather than changed
					// in place.
					artworkNames = artworkNames.ConvertAll<string>(
						NormalizeArtworkName);
					EDO.I(artworkDbData, System.IO.Path.Combine(tempDir,
						UBO.I(17681)));
					artworkLoaded = true;
				}
				else
				{
					artworkLoaded = false;
				}
			}
		}

		/// <summary>
		/// Always returns false, so callers can write "return ReportFailure(...)". With progress
		/// present, TW takes the error code; a nonzero code such as 65537 clears the KIN.I flag in
		/// status, and zero sets it. Without progress, status is left unchanged.
		/// </summary>
		private bool ReportFailure(HFV progress,
			string message, VSV error)
		{
			if (progress != null)
			{
				progress.ZW = PRN.Success;
				progress.TW = (int)error;
				progress.WL = message;
				if (progress.TW != 0)
				{
					status &= ~KIN.I;
				}
				else
				{
					status |= KIN.I;
				}
				progress.MW();
			}
			return false;
		}
		#endregion
		/// <summary>
		/// Starts a batch of changes; database refreshes wait until the batch ends.
		/// </summary>
		public void Z()
		{
			updateDepth++;
			refreshAllowed = false;
		}

		/// <summary>
		/// upload the file to device.
		/// </summary>
		public void DL()
		{
			if (updateDepth > 0)
			{
				updateDepth--;
				if (updateDepth == 0)
				{
					try
					{
						bool artworkChanged = false;
						foreach (WWO.ItemImageOperation upload in library.Groups)
						{
							DeviceTrack media = upload.Item;
							// Uploads whose state is PRN.AL are looked up again by id and removed
							// from the library together with their artwork instead of being
							// copied.
							if (upload.State.ZW == PRN.AL)
							{
								media = RPO.I(SL(media.NL));
								library.RemoveItem(media, null, artworkDb,
									artworkNames.ToArray(), localArtworkDir);
							}
							else
							{
								// The copy runs only when the target path does not exist yet,
								// creating its directory first and using a 1048576-byte (1 MiB)
								// buffer that reports to the upload's state; an existing file is
								// marked complete at 100.
								if (!System.IO.File.Exists(media.TL))
								{
									string targetDir = System.IO.Path.GetDirectoryName(media.TL);
									if (!fileSystem.OL(targetDir))
									{
										bool created = fileSystem.BL(targetDir);
									}
									using (System.IO.Stream source =
										upload.Details.HL(System.IO.FileOptions.SequentialScan))
									{
										using (System.IO.Stream target =
											fileSystem.Z(media.TL, CUV.LL))
										{
											PBO copier =
												new PBO(source, target, upload.State, null, 1048576, false);
											copier.I();//copy file to device
										}
									}
								}
								else
								{
									upload.State.IW(100);
									upload.State.ZW = PRN.BL;
								}
								// For a completed upload the photo database gets an entry whose
								// path starts at the first separator and uses '/':
								// "E:\Photos\a.jpg" becomes "\Photos\a.jpg", then "/Photos/a.jpg".
								// media.TL keeps this rewritten form from here on. The pixel count
								// is width times height, for example 640 × 480 = 307200, or 0
								// without an image.
								if (upload.State.ZW == PRN.BL)
								{
									if (photoDb != null)
									{
										char separator =
											System.IO.Path.DirectorySeparatorChar;
										int separatorIndex = media.TL.IndexOf(separator);
										media.TL = media.TL.Substring(separatorIndex);
										media.TL =
											media.TL.Replace(separator, '/');
										int pixelCount = upload.Image != null ? upload.Image.Width * upload.Image.Height : 0;
										bool photoAdded =
											VUV.I(photoDb, media,
											media.DI,
											media.HU, pixelCount, device.DW);
										bool photoUpdated =
											VUV.WL(photoDb, media.NL);
									}
									if (upload.Image != null) { artworkChanged = true; }
								}
								else
								{
									// An upload that did not reach PRN.BL has any partial device
									// file deleted and its item removed from the library.
									if (System.IO.File.Exists(media.TL))
									{
										bool deleted = fileSystem.PL(media.TL);
									}
									library.RemoveItem(media, null, artworkDb, artworkNames.ToArray(), localArtworkDir);
								}
							}
						}
						// Each changed playlist's thumbnail name is built from its id in
						// upper-case hex (id 255 gives "FF"). A local file in tempDir is uploaded
						// and a failed upload throws; with no local file, the device copy is
						// deleted.
						foreach (long thumbId in library.ModifiedPlaylistIds)
						{
							string thumbName = string.Format(UBO.I(17720),
								System.Convert.ToString(thumbId, 16).ToUpper());
							string devicePath =
								System.IO.Path.Combine(rootPath,
								System.IO.Path.Combine(
								photoThumbDir, LVO.I(thumbName,
								UBO.I(17745))));
							string localPath = System.IO.Path.Combine(tempDir,
								LVO.I(thumbName, UBO.I(17745)));
							if (System.IO.File.Exists(localPath))
							{
								using (System.IO.FileStream thumbStream =
								  new System.IO.FileStream(
								  localPath,
								  System.IO.FileMode.Open,
								  System.IO.FileAccess.Read))
								{
									if (!MDO.I(fileSystem, devicePath, thumbStream))
									{
										throw new System.ArgumentException(
											UBO.I(17758));
									}
								}
							}
							else
							{
								bool deleted =
									fileSystem.PL(devicePath);
							}
						}
						// The rebuilt database files are written while the accessor is closed, and
						// the accessor is reopened afterwards.
						if (modified)
						{
							library.Close();//delete old database
							RebuildITunesDatabase();
							library.Open();//update artwork database.
						}
						// The list that changes the artwork besides the uploads is taken for the removals (guess).
						if (artworkChanged || library.Entries.Count > 0)
						{
							using (System.IO.Stream artworkOut =
								fileSystem.Z(System.IO.Path.Combine(localArtworkDir, UBO.I(13682)),
								CUV.LL))
							{
								bool written = EDO.I(artworkDb, artworkOut);
							}
							using (System.IO.Stream artworkIn =
								fileSystem.Z(System.IO.Path.Combine(
								localArtworkDir, UBO.I(13682)), CUV.Z))
							{
								artworkDbData = QVO.I((int)artworkIn.Length);
								int bytesRead = artworkIn.Read(artworkDbData, 0, (int)artworkIn.Length);
								EDO.I(artworkDbData, System.IO.Path.Combine(
									tempDir, UBO.I(17769)));
							}
							System.IO.DirectoryInfo localArtworkDirInfo =
								new System.IO.DirectoryInfo(localArtworkDir);

							foreach (System.IO.FileInfo artworkFile in
								localArtworkDirInfo.GetFiles(UBO.I(12452),
								System.IO.SearchOption.TopDirectoryOnly))
							{
								using (System.IO.Stream artworkFileStream =
									new System.IO.FileStream(artworkFile.FullName,
									System.IO.FileMode.Open,
									System.IO.FileAccess.Read))
								{
									if (artworkFileStream.Length == 0)
									{
										continue;
									}
									if (!MDO.I(fileSystem,
										System.IO.Path.Combine(artworkDir, artworkFile.Name),
										artworkFileStream))
									{
										continue;
									}
								}
							}
							artworkChanged = false;
						}
						// Albums whose VL flag is set, or whose kind is VDO.VL or VDO.PL, are
						// rebuilt from the library. The photo database is then written locally,
						// given an extra VUV.vs pass with the serial gt for generation 1 devices
						// (DW 16), dumped and uploaded. A failed upload throws, and modified is
						// cleared only after this upload succeeds.
						if (modified || library.ModifiedPlaylistIds.Count != 0)
						{
							System.Collections.Generic.List<FDO> albums =
								VUV.vo(photoDb);
							if (albums != null)
							{
								foreach (FDO album in albums)
								{
									if (!album.VL &&
										album.SL != VDO.VL &&
										album.SL != VDO.PL)
									{
										continue;
									}
									SyncPhotoAlbum(album);
								}
							}
							using (System.IO.Stream photoDbStream =
								fileSystem.Z(localPhotoDbPath, CUV.LL))
							{
								VUV.I(photoDb, device.XL, device.VL, photoDbStream);
							}
							if (GetGeneration(device) == 1)
							{
								VUV.vs(localPhotoDbPath, device.gt);
							}
							DumpPhotoDatabase(UBO.I(17808));

							using (System.IO.FileStream photoDbFile =
								new System.IO.FileStream(localPhotoDbPath,
								System.IO.FileMode.Open,
								System.IO.FileAccess.Read))
							{
								if (!MDO.I(fileSystem, photoDbPath, photoDbFile))
								{
									throw new System.ArgumentException(
										 UBO.I(17837));
								}
							}
							modified = false;
						}
						// Closes the batch: upload images are disposed, removal targets still
						// present on the device are deleted, states are marked PRN.BL (removals
						// already at PRN.AL keep that state) and reported through MW. All four
						// queues are then emptied, so LL becomes false.
						foreach (WWO.ItemImageOperation upload in library.Groups)
						{
							if (upload.Image != null)
							{
								upload.Image.Dispose();
							}
							upload.State.ZW = PRN.BL;
							upload.State.MW();
						}
						foreach (WWO.ItemListOperation removal in library.Entries)
						{
							foreach (DeviceTrack media in removal.Items)
							{
								if (fileSystem.SL(media.TL))
								{
									bool deleted =
										fileSystem.PL(media.TL);
								}
							}
							if (removal.State.ZW != PRN.AL)
							{
								removal.State.ZW = PRN.BL;
							}
							removal.State.MW();
						}

						foreach (WWO.Operation task in
							library.Items)
						{
							task.State.ZW = PRN.BL;
							task.State.MW();
						}
						library.Groups.Clear();
						library.Entries.Clear();
						library.ModifiedPlaylistIds.Clear();
						library.Items.Clear();

					}
					catch (System.Exception)
					{
						// Any failure in the write-back is passed on to the caller.
						throw;
					}
					finally
					{
						// Runs on both success and failure, so a failed write-back does not leave
						// refreshes blocked.
						refreshAllowed = true;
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
		/// Allow manager.
		/// </summary>
		/// <returns></returns>
		public bool QW()
		{
			managed = true;
			return true;
		}
		/// <summary>
		/// Disallow manager.
		/// </summary>
		/// <returns></returns>
		public bool BW()
		{
			managed = false;
			return true;
		}

		/// <summary>
		/// When the album already exists in the photo database, its items are removed from the last
		/// index down (count 3 removes indices 2, 1, 0), so each removal leaves the remaining lower
		/// indices valid. Otherwise the album is created with KL, and a return of 0 means success.
		/// A ready album is then filled by kind: VDO.VL takes all LDO.WL media, VDO.PL all LDO.BL
		/// media, and any other kind the LDO.Z items of the library playlist with the same id.
		/// </summary>
		private void SyncPhotoAlbum(FDO album)
		{
			long albumId = album.I;
			bool ready = false;
			if (VUV.I(photoDb, albumId))
			{
				long itemId;
				int itemCount;
				if (photoDb.YL(albumId, out itemCount) == 0)
				{
					for (int index = itemCount - 1; index >= 0; index--)
					{
						if (photoDb.EL(albumId, index, out itemId) == 0)
						{
							int removed =
								photoDb.DW(albumId, itemId);
						}
					}
				}
				ready = true;
			}
			else
			{
				ready = photoDb.KL(albumId, 0, 0, 24,
				album.SL != VDO.VL ? 0 : 1,
				0, 0L, 0,
				(int)album.SL, 0,
				(int)ABO.WL(album.LL),
				album.Z) == 0;
			}
			if (ready)
			{
				VDO kind = album.SL;
				BDO[] items;
				switch (kind)
				{
					case VDO.VL:
						items = PL(LDO.WL);
						foreach (BDO item in items)
						{
							bool added =
								VUV.I(photoDb, albumId, item.NL);
						}
						break;
					case VDO.PL:
						foreach (BDO item in PL(LDO.BL))
						{
							bool added =
								VUV.I(photoDb, albumId, item.NL);
						}
						break;
					default:
						foreach (long mediaId in YL(albumId, LDO.Z))
						{
							VUV.I(photoDb, albumId, mediaId);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Provide the type's count of Media files. 
		/// </summary>
		/// <returns>Execute Code</returns>
		public bool BL(out int count, LDO type)
		{
			return library.GetVersion(out count, type);
		}

		/// <summary>
		/// Provide the max ID of Media files in database,
		/// and keep this ID is not used. 
		/// </summary>
		/// <param FIELD="maxId">The max ID</param>
		/// <param FIELD="type">Kind of Media file.</param>
		/// <param FIELD="progress">Handler.</param>
		/// <returns>Returned code</returns>
		/// <exception cref="System.UnauthorizedAccessException"></exception>
		/// <exception cref="System.IO.FileNotFoundException"></exception>
		public bool VL(out long maxId,
			LDO type, HFV progress)
		{
			return library.CountItems(out maxId, type, progress);
		}

		/// <summary>
		/// Remove Media files with type.
		/// </summary>
		/// <param FIELD="type">Type</param>
		/// <param FIELD="progress">Handler</param>
		/// <returns>Returned code</returns>
		public bool OL(LDO type, HFV progress)
		{
			// The same bracket as XL, NL and TL: modified is set in finally, so the DL write-back
			// runs even when DeleteItems throws or returns false.
			Z();

			try
			{
				return
					library.DeleteItems(type,
					photoDb,
					artworkDb, artworkNames.ToArray(),
					localArtworkDir, progress);
			}
			finally
			{
				modified = true;
				DL();
			}
		}

		/// <summary>
		/// Provide all Media files' infomation
		/// in database with specified type.
		/// </summary>
		/// <param FIELD="kind">Type</param>
		/// <returns>the array of file info.</returns>
		public BDO[] PL(WDO kind)
		{
			// With both WDO.Z and WDO.DL set, the call goes to the LDO overload with VW()'s kinds.
			// With only one flag set, that type is fetched from the library. With neither, the
			// result is null.
			if ((kind & WDO.Z) == WDO.Z)
			{
				if ((kind & WDO.DL) == WDO.DL)
				{
					return this.PL(VW());
				}
			}

			if ((kind & WDO.DL) == WDO.DL)
			{
				return
					library.GetByType(WDO.DL).ToArray();
			}
			if ((kind & WDO.Z) == WDO.Z)
			{
				return
					library.GetByType(WDO.Z).ToArray();
			}

			return null;
		}
		/// <summary>
		/// Provide all Media files' infomation
		/// in database with specified type.
		/// </summary>
		/// <param FIELD="type">Type</param>
		/// <returns>the array of file info.</returns>
		public BDO[] PL(LDO type)
		{
			System.Collections.Generic.List<DeviceTrack> mediaList =
				library.GetByKind(type);
			// The id and location caches are filled from the first query made while either list is
			// empty; AL and CCV.I rely on them to avoid reusing ids and locations.
			if (mediaIds.Count == 0 ||
				mediaLocations.Count == 0)
			{
				foreach (DeviceTrack media in mediaList)
				{
					mediaIds.Add(media.NL);
					mediaLocations.Add(media.Location);
				}
			}
			return
				mediaList.ToArray();
		}

		/// <summary>
		/// Provide the Media file's infomation by database ID.
		/// </summary>
		/// <param FIELD="id">Database ID</param>
		/// <returns>file info </returns>
		public BDO SL(long id)
		{
			return library.GetById(id);
		}

		/// <summary>
		/// Add a Media file into database.
		/// </summary>
		/// <param FIELD="media">Media file's infomation</param>
		/// <param FIELD="progress">Media file's handler</param>
		/// <returns>Returned code</returns>
		public bool XL(BDO media, HFV progress)
		{
			Z();

			try
			{
				// The photo database is updated before the library, and any exception still lets
				// the finally block set modified and run DL.
				bool photoAdded =
					VUV.I(photoDb, media);
				return
					library.UpdateTitle(media, progress);
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				modified = true;
				DL();
			}
		}

		/// <summary>
		/// Update a Media file for database.
		/// </summary>
		/// <param FIELD="id">Database ID</param>
		/// <param FIELD="progress">Handler</param>
		/// <returns>Returned code</returns>
		public bool NL(long id, HFV progress)
		{
			Z();
			try
			{
				return
					library.DeleteItem(id, photoDb,
					artworkDb, artworkNames.ToArray(), localArtworkDir,
					progress);
			}
			catch (System.Exception)
			{
				// Unlike the other edit methods, exceptions here become a false result, yet the
				// batch is still closed and modified is still set.
				return false;
			}

			finally
			{
				modified = true;
				DL();
			}
		}

		/// <summary>
		/// Obtain the thumnail image for a Media file by specified Database index.
		/// </summary>
		/// <param FIELD="id">Database index</param>
		/// <param FIELD="output">Output data</param>
		/// <param FIELD="width">Width</param>
		/// <param FIELD="height">Height</param>
		/// <param FIELD="progress">Handler</param>
		/// <returns>Returned code</returns>
		public bool IL(long id, GDN output, int width, int height, HFV progress)
		{
			//determine whether this id is correct.
			DeviceTrack media = library.GetById(id);

			// progress is used without a null check on every path out, so callers must pass one.
			if (media == null)
			{
				progress.MW();
				JKN.I(UBO.I(17866),
					MKN.Error);
				return false;
			}

			//check whether this file has artwork.
			if (media.StateCode == 2)
			{
				progress.MW();
				if (!artworkLoaded)
				{
					JKN.I(UBO.I(17883),
						MKN.Error);
				}
				return false;
			}

			// Loads the artwork database on demand if the last refresh did not load it, and gives
			// up when this second attempt also fails.
			if (!artworkLoaded)//load artwork database file.
			{
				LoadArtworkDatabase(ref artworkDb);
				if (!artworkLoaded)
				{
					progress.MW();
					if (!artworkLoaded)
					{
						JKN.I(UBO.I(17906),
							MKN.Error);
					}
					return false;
				}
			}

			int formatCount;
			// Gets the artwork formats stored for this id, then EDO.I picks the one that fits the
			// requested height and width; the copy runs only when that file exists on the device.
			YDO[] artworks = EDO.I(320, artworkDb, id, media.HU, localArtworkDir,
				out formatCount);

			if (artworks == null || artworks.Length == 0)
			{
				progress.MW();
				return false;
			}
			YDO artwork = EDO.I(height, width, artworks);
			bool copied = false;
			if (fileSystem.SL(artwork.ArtworkFilePath))
			{
				using (System.IO.Stream source =
					fileSystem.Z(artwork.ArtworkFilePath, CUV.Z))
				{
					using (System.IO.Stream target =
						output.ZL(System.IO.FileOptions.SequentialScan))
					{
						copied = EDO.I(artwork, source, target, progress);
					}
				}
				progress.MW();
			}
			return copied;
		}

		/// <summary>
		/// Obtain a Media file data, and write to a specified stream object.
		/// </summary>
		/// <param FIELD="id">Database index</param>
		/// <param FIELD="output">The stream object</param>
		/// <param FIELD="progress">Handler</param>
		/// <returns>Returned code</returns>
		public bool JL(long id, GDN output, HFV progress)
		{
			// progress must not be null when the id is unknown. The copy uses a 1 MiB buffer, and
			// IO errors are logged and returned as false.
			BDO media = this.SL(id);
			if (media == null)
			{
				progress.MW();
				return false;
			}

			try
			{
				using (System.IO.Stream source =
					fileSystem.Z(media.TL, CUV.Z))
				{
					using (System.IO.Stream target =
						output.ZL(System.IO.FileOptions.SequentialScan))
					{
						PBO copier = new PBO(source, target, progress, null, 1048576);
						copier.I();//copy file to local;
					}
				}
				return true;
			}
			catch (System.Exception ex)
			{
				JKN.I(ex.Message, MKN.Error);
				return false;
			}
		}

		/// <summary>
		/// Generate a unique ID, to upload a new Media file.
		/// </summary>
		/// <param FIELD="id">ID</param>
		/// <param FIELD="type">Kind of new file</param>
		/// <returns>execute state</returns>
		public bool AL(out long id, LDO type)
		{
			#region generate an ID
			// Draws random ids until one is not in mediaIds, then records it so a later call
			// cannot return it again. Uniqueness is checked only against this cache, which PL(LDO)
			// seeds from the library.
			bool used = true;
			id = 0;
			while (used)
			{
				id = MediaFileHelper.NewRandomId();
				used = mediaIds.Contains(id);
			}
			mediaIds.Add(id);
			#endregion
			return true;
		}

		/// <summary>
		/// Upload a Media file.
		/// </summary>
		/// <param FIELD="id">Database index</param>
		/// <param FIELD="fileName">FileName</param>
		/// <param FIELD="savePath">save path</param>
		/// <param FIELD="sourcePath">media file save path source</param>
		/// <param FIELD="source">Media file stream object</param>
		/// <param FIELD="type">Media file infomation</param>
		/// <param FIELD="progress">handler</param>
		/// <returns>Returned code</returns>
		public bool TL(long id, string fileName, string savePath,
			string sourcePath, KDN source, LDO type, HFV progress)
		{
			JKN.I(LVO.I(UBO.I(17931), fileName),
				MKN.Warning);

            // This check comes before Z(), so the early return leaves no batch open; the error
            // code -36 is reported through progress.
            if (!CCV.I(device))
            {
                string errorText = UBO.I(14918);
                JKN.I(errorText, MKN.Error);
                progress.WL = errorText;
                progress.TW = -36;
                progress.ZW = PRN.Z;
                progress.MW();
                return false;
            }

			Z();

			try
			{
				using (
					System.IO.Stream stream =
						source.HL(System.IO.FileOptions.RandomAccess))
				{
					if (stream == null || !stream.CanRead)
					{
						progress.MW();
						return false;
					}
					System.IO.DriveInfo drive =
						new System.IO.DriveInfo(rootPath);
					// Requires the file plus a 1 MiB margin to be smaller than the free space: a
					// 3,000,000-byte file needs more than 4,048,576 bytes free.
					if (stream.Length + 1024 * 1024 >= drive.AvailableFreeSpace)
					{
						progress.WL = UBO.I(17966);
						progress.ZW = PRN.Z;
						progress.MW();
						return false;
					}
					System.Diagnostics.Stopwatch stopwatch =
						new System.Diagnostics.Stopwatch();
					MediaFileHelper.TraceElapsed(stopwatch);
					long length = stream.Length;
					System.Drawing.Bitmap artwork;
					DeviceTrack media = new DeviceTrack();
					media.NL = id;
					// CCV.I fills in the new track from the stream and the save path, checks it
					// against the known locations and returns any embedded artwork image.
					if (!CCV.I(media, savePath, stream, type, rootPath,
						mediaLocations, out artwork))
					{
						progress.ZW = PRN.Z;
						progress.MW();
						return false;
					}
					// A source path that already lies on the device (it contains device.ZL,
					// compared case-insensitively) is reused as the track path, and its folder
					// name is used to build the location, so no second copy is made.
					if (!string.IsNullOrEmpty(sourcePath) &&
						fileSystem.SL(sourcePath))
					{
						if (sourcePath.ToLower().Contains(
							device.ZL.ToLower()))
						{
							media.TL = sourcePath;
							string sourceDir =
								System.IO.Path.GetDirectoryName(sourcePath);
							string folderName =
								System.IO.Path.GetFileNameWithoutExtension(sourceDir);
							media.Location = MVO.I(folderName,
							UBO.I(670),
							savePath);
							mediaLocations.Add(media.Location);
						}
					}

					library.AddItem(media, artwork);
					if (artwork != null)
					{
						bool artworkAdded = EDO.I(artworkNames.ToArray(),
						artworkDb, artwork, media.NL, media.HU, localArtworkDir);
					}
					// Only LDO.WL and LDO.BL media are placed into photo albums at upload time.
					if (media.DI == LDO.WL ||
						media.DI == LDO.BL)
					{
						System.Collections.Generic.List<FDO> albums =
							VUV.vo(photoDb);
						VUV.I(photoDb, albums, media, device.DW);
					}
					// Only queues the copy. Because DL runs in finally, the outermost call copies
					// the file before returning, while a call inside an open Z() batch defers it
					// until that batch ends.
					library.Groups.Add(new WWO.ItemImageOperation(media, source, artwork, progress));
					return true;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			finally
			{
				modified = true;
				this.DL();
			}
		}

		/// <summary>
		/// Provide the exported index of Media files in a playlist.
		/// </summary>
		/// <param FIELD="id">playlist's database index.</param>
		/// <param FIELD="type">Media files' type</param>
		/// <param FIELD="result">exported index.</param>
		/// <returns>execute state</returns>
		public bool HL(long id, LDO type, out long result)
		{
			result = id;
			return true;
		}

		/// <summary>
		/// Provide all playlists in database.
		/// </summary>
		/// <returns></returns>
		public ODO[] ZL()
		{
			System.Collections.Generic.List<FDO> playlists =
				library.xd();
			// The playlist id cache is seeded only while it is empty, from the library's
			// playlists, and EL checks new ids against it.
			if (playlistIds.Count == 0)
			{
				playlistIds.AddRange(
					playlists.ConvertAll<long>(
					GetPlaylistId));
			}

			return playlists.ToArray();
		}
		/// <summary>
		/// find a playlist by database index.
		/// </summary>
		/// <param FIELD="id"></param>
		/// <returns></returns>
		public ODO GL(long id)
		{
			return library.wv(id);
		}

		/// <summary>
		/// find Media files in the specified playlist with specified type.
		/// </summary>
		/// <param FIELD="playlistId"></param>
		/// <param FIELD="type"></param>
		/// <returns></returns>
		public long[] YL(long playlistId, LDO type)
		{
			return library.I(playlistId, type).ToArray();
		}
		/// <summary>
		/// Obtain a unique value, to upload a new playlist. 
		/// </summary>
		/// <param FIELD="id"></param>
		/// <returns></returns>
		public bool EL(out long id)
		{
			long candidate = 0;
			// Same scheme as AL, applied to playlist ids: loop until a random id is free, then
			// reserve it.
			while (true)
			{
				candidate = MediaFileHelper.NewRandomId();
				if (!playlistIds.Contains(candidate))
				{
					playlistIds.Add(candidate);
					id = candidate;
					break;
				}
			}
			return true;
		}
		/// <summary>
		/// Upload a new playlist to iPod with specified value.
		/// </summary>
		/// <param FIELD="id">ID</param>
		/// <param FIELD="name">playlist's name.</param>
		/// <param FIELD="playlist">playlist result</param>
		/// <param FIELD="progress"></param>
		/// <returns></returns>
		/// <exception cref="System.UnauthorizedAccessException"></exception>
		/// <exception cref="System.IO.FileNotFoundException"></exception>
		public bool KL(long id, string name,
			out ODO playlist, HFV progress)
		{
			Z();

			try
			{
				playlist = library.I(id, name, progress);
				VUV.I(photoDb, playlist);
				return true;
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				// Forces a write-back only for generation 1 devices (DW 16); for the others,
				// modified keeps its current value. GetGeneration can throw here for other DW
				// values.
				modified = (GetGeneration(device) == 1) ? true : modified;
				DL();
			}
		}

		public bool FL(long id, out long result)
		{
			result = id;
			return true;
		}

		/// <summary>
		/// Remove a playlist.
		/// </summary>
		/// <param FIELD="id"></param>
		/// <param FIELD="progress"></param>
		/// <returns></returns>
		/// <exception cref="System.UnauthorizedAccessException"></exception>
		/// <exception cref="System.IO.FileNotFoundException"></exception>
		public bool UL(long id, HFV progress)
		{
			Z();

			try
			{
				// modified is passed by ref, so the library decides whether this change needs the
				// database rebuilt in DL; DW, LW and WW follow the same pattern.
				return
					library.I(id, photoDb,
					progress, ref modified);
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				DL();
			}
		}

		/// <summary>
		/// Update playlist
		/// </summary>
		/// <param FIELD="id"></param>
		/// <param FIELD="name"></param>
		/// <param FIELD="progress"></param>
		/// <returns></returns>
		/// <exception cref="System.UnauthorizedAccessException"></exception>
		/// <exception cref="System.IO.FileNotFoundException"></exception>
		public bool DW(long id, string name, HFV progress)
		{
			Z();

			try
			{
				return
					library.I(id, photoDb,
					name, progress, ref modified);
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				this.DL();
			}
		}

		public bool LW(long id, long mediaId, HFV progress)
		{
			Z();

			try
			{
				return
					library.I(id, photoDb,
					mediaId, progress, ref modified);
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				this.DL();
			}
		}

		public bool WW(long id, long mediaId, HFV progress) {
            Z();

            try {
                return
                    library.Z(id, photoDb,
                    mediaId, progress, ref modified);
            } catch (System.Exception) {
                throw;
            }
            finally { this.DL(); }
        }
        /// <summary>
        /// Provide types for synchronization process,
        /// which have records in iTunes database,
        /// so need to discovery the associated files.
        /// </summary>
        /// <returns></returns>
        public LDO VW()
        {
            // Devices whose XL text contains the marker get a smaller set of kinds, without LDO.LL
            // and LDO.OL.
            if (device.XL.ToLower().Contains(UBO.I(2698)))
            {
                return LDO.DL
                    | LDO.WL
                    | LDO.QL
                    | LDO.BL
                    | LDO.VL;
            }
            else
            {
                return LDO.DL
                    | LDO.LL
                    | LDO.WL
                    | LDO.QL
                    | LDO.BL
                    | LDO.VL
                    | LDO.OL;
            }
        }
		#endregion

		#region Don'Touch.Dispose
		/// <summary>
		/// Release the resources used by this object.
		/// </summary>
		public void Dispose()
		{
			// Closes the accessor and drops the photo database reference by setting it to FVO.I;
			// the temp directory is left on disk.
			if (library != null)
			{
				library.Close();
			}
			if (photoDb != null)
			{
				photoDb = FVO.I;
			}
		}
		#endregion

		private int GetGeneration(ZDO deviceInfo)
		{
			// Maps DW 16, 17 and 18 to generations 1, 2 and 3; any other value throws
			// ArgumentException, which reaches the callers of I, DL and KL.
			if (deviceInfo.DW == 16)
			{
				return 1;
			}
			else if (deviceInfo.DW == 17)
			{
				return 2;
			}
			else if (deviceInfo.DW == 18)
			{
				return 3;
			}
			else
			{
				throw new System.ArgumentException(
					 UBO.I(17991));
			}
		}

		private void RebuildITunesDatabase()
		{
			string primaryDbPath =
				System.IO.Path.Combine(tempDir, dbFileNames[4]);
			string secondaryDbPath =
				System.IO.Path.Combine(tempDir, dbFileNames[5]);
			// UFV.I combines dbFileNames[5] and dbFileNames[4] using the device's VL and hi
			// values. On success, every database file present in tempDir is uploaded, and a failed
			// upload throws; on failure, nothing is uploaded and only a log line is written.
			if (UFV.I(secondaryDbPath, primaryDbPath, device.VL, device.hi))
			{
				if (!fileSystem.OL(iTunesDbDir))
				{
					fileSystem.BL(iTunesDbDir);
				}

				foreach (string fileName in dbFileNames)
				{
					if (System.IO.File.Exists(System.IO.Path.Combine(tempDir, fileName)))
					{
						using (System.IO.FileStream dbStream =
								   new System.IO.FileStream(
									   System.IO.Path.Combine(tempDir, fileName), System.IO.FileMode.Open, System.IO.FileAccess.Read))
						{
							if (!MDO.I(fileSystem, System.IO.Path.Combine(iTunesDbDir, fileName), dbStream))
							{
								throw new System.ArgumentException(UBO.I(17758));
							}
						}
					}
				}
			}
			else
			{
				JKN.I(UBO.I(18058),
					MKN.Error);
			}
		}

		private void DumpPhotoDatabase(string name)
		{
			string dumpPath = System.IO.Path.Combine(tempDir, LVO.I(name, UBO.I(18095)));
			// FileMode.Create replaces any earlier dump with the same name.
			var stream = new System.IO.FileStream(dumpPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
			try {
				VUV.Z(photoDb, stream);
			} finally {
				if (stream != null) {
					((System.IDisposable)stream).Dispose();
				}
			}
		}

		private bool ReadPhotoDatabase(out YCV database)
		{
			bool success = true;
			database = null;
			try
			{
				// Creates an empty instance, reads the local file through the device file system
				// and parses it; a return of 0 means success, and any exception is logged and
				// returned as false.
				database = VUV.I();
				System.IO.Stream stream =
					fileSystem.Z(localPhotoDbPath, CUV.Z);
				try {
					long length = stream.Length;
					byte[] data = QVO.I((int)length);
					var bytesRead = stream.Read(data, 0, (int)data.Length);
					success =
						database.DL(data,
						(int)data.Length,
						ZCV.I,
						1)
						== 0;
					stream.Close();
				} finally {
					if (stream != null) {
						((System.IDisposable)stream).Dispose();
					}
				}
			}
			catch (System.Exception ex)
			{
				JKN.I(JVO.I(UBO.I(18104),
					ex),
					MKN.Error);
				success = false;
			}
			return success;
		}

		public UIN OW
		{
			get
			{
				return (UIN)2;
			}
		}

		#region Fields
		private ZDO device;
		private KIN status;
		private string rootPath;
		private UUV fileSystem;
		private string iTunesDbDir; //device iTunes database directory
		private string photoDbPath; //device photo database file
		private string artworkDir; //device artwork directory
		private string photoThumbDir; //photo thumbnail directory, relative to the device root
		private string tempDir; //local temp dir
		private string localArtworkDir; //local artwork files dir
		private string localPhotoDbPath; //local photo database file
		private ACV artworkDb; //artwork database instance
		private YCV photoDb; //photo database instance
		private readonly string[] dbFileNames;
		private int lastRefreshTick;
		private const int RefreshInterval = 5000;
		private byte[] artworkDbData;
		/// <summary>
		/// Nesting depth of Z() calls; the write-back in DL runs when it falls back to 0.
		/// </summary>
		private int updateDepth = 0;
		/// <summary>
		/// Set by the edit methods and cleared only after the photo database has been uploaded in
		/// DL.
		/// </summary>
		private bool modified; //whether the device is modified
		private WWO.HLO library;
		private bool artworkLoaded; //whether artwork database file is loaded
		/// <summary>
		/// Known media ids: seeded by PL(LDO), extended by AL, used to keep new ids unique.
		/// </summary>
		private List<long> mediaIds;
		private List<string> artworkNames;
		private bool refreshAllowed = true;
		private List<long> playlistIds;
		private List<string> mediaLocations;
		private bool managed = false;
		#endregion
		#region Properties
		public bool LL
		{
			get
			{
				if (library == null)
				{
					return false;
				}
				return (library.Groups.Count > 0 ||
					library.Entries.Count > 0 ||
					library.ModifiedPlaylistIds.Count > 0 ||
					library.Items.Count > 0);
			}
		}

		/// <summary>
		/// The key the library's databases are written with (ZUV.XW), as SLO gives it: the device's
		/// serial (ZDO.gt) in lower case.
		/// </summary>
		string ZUV.XW
		{
			get
			{
				return this.device.gt.ToLower();
			}
		}

		public KIN PW
		{
			get
			{
				return status;
			}
		}
		#endregion
		#region Functions
		private static string NormalizeArtworkName(string name)
		{
			// Appends the suffix unless the name already contains the marker string, so names that
			// already carry it are left as they are.
			return name.Contains(
				UBO.I(18163)) ? name : LVO.I(name, UBO.I(13085));
		}

		private static long GetPlaylistId(FDO playlist)
		{
			return playlist.I;
		}
		#endregion
	}
}
