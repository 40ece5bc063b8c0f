/*
 * Runs the computer side of a message-driven backup exchange with a connected device. It stores
 * the files the device sends under a backup directory and serves them back on request.
 * ProcessMessages reads array messages from the link, maps each command name to an index, and
 * dispatches to receiving files, sending files, listing, free space, directory creation, remove,
 * move, copy or finish. Both transfer directions resolve each path first through the special-file
 * table, then through the overridable Can*File hooks and the public events, whose handlers may
 * redirect, reject or cancel. specialFiles and deviceId are only filled in OW, so every transfer
 * relies on it having run first.
 */
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;

namespace A
{
	public abstract class QWL : YMN
	{
		public const string gr = "___EmptyParameterString___";

		public const string gs = "Manifest.mbdb";

		public const string gt = "Manifest.db";

		/// <summary>
		/// Scratch buffer shared by both directions. Outgoing frames put a code byte at index 0 and
		/// the payload after it, and incoming frames are read into it whole. ReceiveFiles rejects
		/// path frames over 4096 bytes, and SendError writes its whole message into it. Only one
		/// transfer can use it at a time.
		/// </summary>
		private byte[] buffer;

		protected JVL device;

		protected AUX backupDirectory;

		protected YLL connection;

		protected string deviceId;

		/// <summary>
		/// Filled by ReceiveFile after each successful write, keyed by NKN.I(localPath).
		/// GetDirectoryContents uses it to list received files that the manifest does not cover.
		/// </summary>
		protected IDictionary<string, GUX> receivedFiles;

		/// <summary>
		/// Every key maps to itself, so a hit in TryGetSpecialFile leaves the target equal to the
		/// name. Special files skip the Can*File hooks and the resolution events.
		/// </summary>
		protected IDictionary<string, string> specialFiles;

		/// <summary>
		/// Keyed by the name PL.DL gives for a local path. Set from RXL.I once a special manifest
		/// file is received, or loaded lazily in GetDirectoryContents. While it is null, SendFiles
		/// sends an empty device path.
		/// </summary>
		protected IDictionary<string, BQL> manifestEntries;

		/// <summary>
		/// Together with transferredFileCount, decides success when the finish command reports
		/// status 205.
		/// </summary>
		protected bool manifestReceived;

		protected int transferredFileCount;

		/// <summary>
		/// True when the device's major version is 10 or more. It makes GetStoragePath add a
		/// two-character subfolder.
		/// </summary>
		protected bool usesHashedFolders;

		/// <summary>
		/// Chooses file-system listing over manifest listing in GetDirectoryContents. It also
		/// decides whether the create command passes a non-empty path to TCX.I.
		/// </summary>
		protected bool listsFileSystem;

		private ULL fileReceivingHandler;

		private ULL fileReceivedHandler;

		private ULL fileSendingHandler;

		private ULL fileSentHandler;

		/// <summary>
		/// Built on first use in ProcessMessages. Two pairs of command names share index 6 and
		/// index 7, so each pair takes the same branch.
		/// </summary>
		private static Dictionary<string, int> commandIndexes;

		/// <summary>
		/// Raised through OnFileReceiving twice for a non-special file: once while choosing the
		/// target, and once just before the data is written.
		/// </summary>
		public event ULL YV
		{
			add
			{
				// Compare-and-swap loop. If another thread changes the handler between the read
				// and the exchange, CompareExchange returns the newer value and the loop retries
				// from it, so no concurrent subscription is lost. The three other events use the
				// same pattern.
				ULL current = this.fileReceivingHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileReceivingHandler, (ULL)Delegate.Combine(previous, value), current);
				}
				while (current != previous);
			}
			remove
			{
				ULL current = this.fileReceivingHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileReceivingHandler, (ULL)Delegate.Remove(previous, value), current);
				}
				while (current != previous);
			}
		}

		public event ULL EV
		{
			add
			{
				ULL current = this.fileReceivedHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileReceivedHandler, (ULL)Delegate.Combine(previous, value), current);
				}
				while (current != previous);
			}
			remove
			{
				ULL current = this.fileReceivedHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileReceivedHandler, (ULL)Delegate.Remove(previous, value), current);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Raised through OnFileSending during target resolution and again right before the data is
		/// sent.
		/// </summary>
		public event ULL KV
		{
			add
			{
				ULL current = this.fileSendingHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileSendingHandler, (ULL)Delegate.Combine(previous, value), current);
				}
				while (current != previous);
			}
			remove
			{
				ULL current = this.fileSendingHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileSendingHandler, (ULL)Delegate.Remove(previous, value), current);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Raised after every send attempt, whether SendFile succeeded or not.
		/// </summary>
		public event ULL FV
		{
			add
			{
				ULL current = this.fileSentHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileSentHandler, (ULL)Delegate.Combine(previous, value), current);
				}
				while (current != previous);
			}
			remove
			{
				ULL current = this.fileSentHandler;
				ULL previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<ULL>(ref this.fileSentHandler, (ULL)Delegate.Remove(previous, value), current);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Registers this instance with the device under TVL.I once the fields are set.
		/// </summary>
		public QWL(JVL device, AUX backupDirectory, ZALRELIN.Device.SyncCompletedHandler completedHandler, object state) : base(KOL.I(7817), completedHandler, state)
		{
			this.device = device;
			this.backupDirectory = backupDirectory;
			this.usesHashedFolders = (device.I.I.Major >= 10);
			this.receivedFiles = new Dictionary<string, GUX>();
			device.I(TVL.I, this);
		}

		/// <summary>
		/// Maps a manifest entry's kg value to a root that SendFiles joins with the entry's DL
		/// path. An unknown kg leaves the root null. Several keys share one root.
		/// </summary>
		private static readonly Dictionary<string, string> domainRoots = new Dictionary<string, string>
		{
			{
				KOL.I(15263),
				KOL.I(15286)
			},
			{
				KOL.I(15309),
				KOL.I(15286)
			},
			{
				KOL.I(15330),
				KOL.I(15286)
			},
			{
				KOL.I(15359),
				KOL.I(15388)
			},
			{
				KOL.I(15417),
				KOL.I(15286)
			},
			{
				KOL.I(15450),
				KOL.I(15487)
			},
			{
				KOL.I(15522),
				KOL.I(15551)
			},
			{
				KOL.I(15566),
				KOL.I(15613)
			},
			{
				KOL.I(15646),
				KOL.I(15675)
			},
			{
				KOL.I(15702),
				KOL.I(15751)
			}
		};

		public override void DL()
		{
			base.DL();
			// Read into a local once, so the null check and the WL call act on the same connection
			// even if the field changes meanwhile.
			YLL activeConnection = this.connection;
			if (activeConnection != null)
			{
				activeConnection.WL();
			}
		}

		/// <summary>
		/// For example, with hashed folders a 40-character name starting "ab" becomes
		/// Path.Combine("ab", name). Names of 20 characters or fewer, empty names, or any name when
		/// usesHashedFolders is false come back unchanged.
		/// </summary>
		protected string GetStoragePath(string name)
		{
			if (this.usesHashedFolders)
			{
				if (!string.IsNullOrEmpty(name))
				{
					if (name.Length > 20)
					{
						return Path.Combine(name.Substring(0, 2), name);
					}
				}
			}
			return name;
		}

		/// <summary>
		/// Returning false skips dispatch. OnCommandHandled still runs, and the reply stays QXL.I.
		/// </summary>
		protected virtual bool ShouldHandleCommand(string command, ERX arguments)
		{
			return true;
		}

		/// <summary>
		/// Runs after every array message, handled or not. Setting stop ends the ProcessMessages
		/// loop after the current reply.
		/// </summary>
		protected virtual void OnCommandHandled(string command, ERX arguments, ref bool stop)
		{
		}

		/// <summary>
		/// Asked only about non-special files. It may rewrite target, and its result becomes the
		/// initial reject flag that event handlers can flip.
		/// </summary>
		protected virtual bool CanReceiveFile(string devicePath, string localPath, ref string target)
		{
			return true;
		}

		protected virtual bool ValidateFile(string devicePath, string localPath, string target)
		{
			return true;
		}

		protected virtual bool CanSendFile(string devicePath, string localPath, ref string target)
		{
			return true;
		}

		/// <summary>
		/// The default ignores kind and target and opens localPath inside the backup directory. The
		/// same holds for GetReceiveTarget.
		/// </summary>
		protected virtual GUX GetSendSource(QWL.WWL kind, string localPath, string target)
		{
			return this.backupDirectory.DW(localPath);
		}

		protected virtual GUX GetReceiveTarget(QWL.WWL kind, string localPath, string target)
		{
			return this.backupDirectory.DW(localPath);
		}

		protected virtual void OnFileReceiving(DWL args)
		{
			ULL handler = this.fileReceivingHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		protected virtual void OnFileReceived(DWL args)
		{
			ULL handler = this.fileReceivedHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		protected virtual void OnFileSending(DWL args)
		{
			ULL handler = this.fileSendingHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		protected virtual void OnFileSent(DWL args)
		{
			ULL handler = this.fileSentHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		protected virtual long GetFreeSpace(AUX directory)
		{
			// Falls back to a fixed 137438953472 bytes (128 GiB) when GXL.I finds no drive for the
			// directory.
			long freeSpace = 137438953472L;
			KCX drive = GXL.I(directory);
			if (drive != null)
			{
				freeSpace = drive.LW.Z;
			}
			return freeSpace;
		}

		protected override void OW()
		{
			base.OW();
			this.specialFiles = new Dictionary<string, string>();
			this.specialFiles.Add(KOL.I(13447), KOL.I(13447));
			this.specialFiles.Add(KOL.I(13468), KOL.I(13468));
			this.specialFiles.Add(KOL.I(6936), KOL.I(6936));
			this.specialFiles.Add(KOL.I(13397), KOL.I(13397));
			// The fifth special file is registered only for devices with a major version of 10 or
			// more.
			if (this.device.I.I.Major >= 10)
			{
				this.specialFiles.Add(KOL.I(13424), KOL.I(13424));
			}
			this.deviceId = this.device.I;
		}

		/// <summary>
		/// Loops while KB holds, no command has asked to stop, and a message arrives. A non-array
		/// message stops the loop. The return value is whatever success the last result-setting
		/// command left.
		/// </summary>
		protected bool ProcessMessages(YLL link)
		{
			bool success = false;
			bool stop = false;
			CRX message;
			while (base.KB && !stop && link.BL(out message))
			{
				CRX reply = QXL.I;
				URX messageType = message.I;
				if (messageType != URX.Array)
				{
					stop = true;
				}
				else
				{
					ERX arguments = (ERX)message.I;
					// An optional third argument is progress. When VXL.I accepts it, it is unboxed
					// as a double and truncated, so 42.7 reports 42.
					if (((ArrayList)arguments).Count > 2)
					{
						object progress = ((ArrayList)arguments)[2];
						if (VXL.I(progress) != null)
						{
							base.IW((int)((double)progress));
						}
					}
					string command = ((ArrayList)arguments)[0].ToString();
					JKN.I(MKN.Debug, KOL.I(13569), new object[]
					{
						command
					});
					if (this.ShouldHandleCommand(command, arguments))
					{
						int commandIndex = -1;
						if (command != null)
						{
							if (QWL.commandIndexes == null)
							{
								Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
								dictionary.Add(KOL.I(7323), 0);
								dictionary.Add(KOL.I(7135), 1);
								dictionary.Add(KOL.I(7180), 2);
								dictionary.Add(KOL.I(7223), 3);
								dictionary.Add(KOL.I(7274), 4);
								dictionary.Add(KOL.I(7364), 5);
								dictionary.Add(KOL.I(7448), 6);
								dictionary.Add(KOL.I(7526), 6);
								dictionary.Add(KOL.I(7411), 7);
								dictionary.Add(KOL.I(7489), 7);
								dictionary.Add(KOL.I(7567), 8);
								dictionary.Add(KOL.I(7602), 9);
								QWL.commandIndexes = dictionary;
							}
							if (!QWL.commandIndexes.TryGetValue(command, out commandIndex))
							{
								commandIndex = -1;
							}
						}
						switch (commandIndex)
						{
						// ReceiveFiles consumes the file frames itself, then an empty reply
						// acknowledges the batch.
						case 0:
							success = this.ReceiveFiles(link);
							reply = link.BL();
							break;
						case 1:
							// SendFiles streams the data itself and builds its own reply.
							success = this.SendFiles(link, message, out reply);
							break;
						case 2:
						{
							string path = Convert.ToString(((ArrayList)arguments)[1]);
							path = this.backupDirectory.PL.QL(this.deviceId, path);
							FRX contents = this.GetDirectoryContents(path);
							// A listing failure yields null, which is answered with the plain
							// reply instead of contents.
							if (contents != null)
							{
								reply = link.QL(contents);
							}
							else
							{
								reply = link.BL();
							}
							break;
						}
						case 3:
						{
							long freeSpace = this.GetFreeSpace(this.backupDirectory);
							reply = link.QL(freeSpace);
							break;
						}
						case 4:
						{
							string path = Convert.ToString(((ArrayList)arguments)[1]);
							path = this.backupDirectory.PL.QL(this.deviceId, path);
							// An empty path means the backup root, which is created if it does not
							// exist yet.
							if (string.IsNullOrEmpty(path))
							{
								if (!this.backupDirectory.SL)
								{
									this.backupDirectory.ZL();
								}
							}
							else if (this.listsFileSystem)
							{
								TCX.I(this.backupDirectory, path);
							}
							reply = link.QL(KOL.I(8591));
							break;
						}
						case 5:
						{
							FRX result = JSL.I;
							if (((ArrayList)arguments).Count > 1)
							{
								result = BXL.I(((ArrayList)arguments)[1]);
							}
							// The finish command carries a result dictionary, or JSL.I when
							// absent. It stops the loop and records status code TW (default -1)
							// and description WL. The pending reply stays QXL.I.
							if (result != null)
							{
								link.agf();
								stop = true;
								this.TW = result.BL(KOL.I(7641), -1);
								string description = result.OL(KOL.I(6565), string.Empty);
								this.WL = description;
								string details = result.OL(KOL.I(13608), string.Empty);
								success = (this.TW == 0 && !this.ZL);
								// Status 205 is judged by what arrived instead. For example, 4
								// sent files, a received manifest and one of the two manifest
								// files present give success; with only 3 sent files it fails.
								if (this.TW == 205)
								{
									success = (this.transferredFileCount > 3 && this.manifestReceived && (SCX.Z(this.backupDirectory, KOL.I(13424)) || SCX.Z(this.backupDirectory, KOL.I(13397))));
								}
								JKN.I(string.Format(KOL.I(13623), this.TW), MKN.Info);
								if (!string.IsNullOrEmpty(this.WL))
								{
									JKN.I(KOL.I(13666), MKN.Info);
									JKN.I(this.WL, MKN.Info);
								}
								if (!string.IsNullOrEmpty(details))
								{
									JKN.I(KOL.I(13703), MKN.Info);
									JKN.I(details, MKN.Info);
								}
							}
							break;
						}
						case 6:
						{
							ERX items = MXL.I(((ArrayList)arguments)[1]);
							if (items != null)
							{
								this.RemoveItems(items);
							}
							reply = link.BL();
							break;
						}
						case 7:
						{
							FRX moves = BXL.I(((ArrayList)arguments)[1]);
							this.MoveItems(moves);
							reply = link.BL();
							break;
						}
						case 8:
						{
							string source = this.backupDirectory.PL.QL(this.deviceId, Convert.ToString(((ArrayList)arguments)[1]));
							string target = this.backupDirectory.PL.QL(this.deviceId, Convert.ToString(((ArrayList)arguments)[2]));
							this.CopyItem(source, target);
							reply = link.BL();
							break;
						}
						// Stops without changing the reply, so QXL.I is still sent if KB holds.
						case 9:
							stop = true;
							break;
						default:
							reply = link.BL();
							break;
						}
					}
					this.OnCommandHandled(command, arguments, ref stop);
				}
				// A failed reply send ends the loop at once, keeping whatever success was last
				// set.
				if (base.KB && reply != null && !link.QL(reply))
				{
					break;
				}
			}
			return success;
		}

		/// <summary>
		/// Each key is a source and each value a target, both mapped to backup paths. Pairs with an
		/// empty side or a missing source are skipped. The target is first cleared with IL, the
		/// call RemoveItems uses to remove items; it is applied recursively for directories.
		/// </summary>
		private void MoveItems(FRX moves)
		{
			foreach (KeyValuePair<string, object> move in moves)
			{
				string source = this.backupDirectory.PL.QL(this.deviceId, move.Key);
				string target = this.backupDirectory.PL.QL(this.deviceId, Convert.ToString(move.Value));
				if (!string.IsNullOrEmpty(source))
				{
					if (!string.IsNullOrEmpty(target))
					{
						UUX item = this.backupDirectory.WW(source);
						if (item != null)
						{
							if (item.SL)
							{
								if (item.OL != CUX.Directory)
								{
									GUX targetFile = this.backupDirectory.DW(target);
									targetFile.IL();
									((ZUX)HXL.I(item)).FL(targetFile);
								}
								else
								{
									AUX targetDirectory = this.backupDirectory.UL(target);
									targetDirectory.IL(true);
									((JUX)ZXL.I(item)).FL(targetDirectory);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies files only. Directories, empty paths and missing sources are silently ignored.
		/// </summary>
		private void CopyItem(string source, string target)
		{
			if (!string.IsNullOrEmpty(source))
			{
				if (!string.IsNullOrEmpty(target))
				{
					UUX item = this.backupDirectory.WW(source);
					if (item != null)
					{
						if (item.SL)
						{
							if (item.OL != CUX.Directory)
							{
								GUX targetFile = this.backupDirectory.DW(target);
								((HUX)HXL.I(item)).YL(targetFile, true);
							}
						}
					}
				}
			}
		}

		private void RemoveItems(ERX items)
		{
			foreach (object entry in (ArrayList)items)
			{
				string name = PSL.I(entry);
				if (!string.IsNullOrEmpty(name))
				{
					string path = this.backupDirectory.PL.QL(this.deviceId, name);
					UUX item = this.backupDirectory.WW(path);
					if (item != null)
					{
						if (item.SL)
						{
							// Tries the item as a directory first and removes it recursively;
							// otherwise it is removed as a file.
							MUX directory = AXL.I(item);
							if (directory != null)
							{
								directory.IL(true);
							}
							else
							{
								FUX file = TXL.I(item);
								if (file != null)
								{
									file.IL();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A special file is accepted with kind Z without consulting hooks or raising events.
		/// Otherwise CanSendFile's answer seeds the reject flag BL, handlers may flip it or
		/// redirect OL, and Cancel aborts the whole run through YB(false). Kind DL marks a target
		/// for which XXL.I(target, localPath) holds.
		/// </summary>
		private bool ResolveSendTarget(string devicePath, string localPath, out QWL.WWL kind, out string target)
		{
			kind = QWL.WWL.I;
			target = localPath;
			bool accepted = this.TryGetSpecialFile(devicePath, ref localPath, ref target);
			if (accepted)
			{
				kind = QWL.WWL.Z;
			}
			if (!accepted)
			{
				accepted = this.CanSendFile(devicePath, localPath, ref target);
				DWL eventArgs = new DWL(devicePath, localPath, target);
				if (accepted)
				{
					eventArgs.BL = false;
				}
				else
				{
					eventArgs.BL = true;
				}
				this.OnFileSending(eventArgs);
				accepted = !eventArgs.BL;
				if (eventArgs.Cancel)
				{
					base.YB(false);
					return false;
				}
				target = eventArgs.OL;
				if (XXL.I(target, localPath))
				{
					kind = QWL.WWL.DL;
				}
			}
			return accepted;
		}

		private bool SendFiles(YLL link, CRX request, out CRX reply)
		{
			bool result = false;
			List<string> failedFiles = new List<string>();
			ICollection<string> requestedFiles = this.GetRequestedFiles(request);
			foreach (string requestedFile in requestedFiles)
			{
				if (!base.KB)
				{
					break;
				}
				if (JKN.I(MKN.Info))
				{
					JKN.I(MKN.Info, KOL.I(13722), new object[]
					{
						requestedFile
					});
				}
				// For each requested file, the local path comes from the device id and the
				// request. The device path is rebuilt from the manifest entry's domain root when
				// an entry exists.
				string localPath = this.backupDirectory.PL.QL(this.deviceId, requestedFile);
				string devicePath = string.Empty;
				if (this.manifestEntries != null)
				{
					string key = this.backupDirectory.PL.DL(localPath);
					BQL entry;
					if (this.manifestEntries.TryGetValue(key, out entry))
					{
						string root;
						QWL.domainRoots.TryGetValue(entry.kg, out root);
						devicePath = KEN.DL(root, entry.DL);
					}
				}
				string target = localPath;
				// The file name goes out first as UTF-8. If that send fails, the file is skipped
				// without data or error frame.
				if (link.QL(Encoding.UTF8.GetBytes(requestedFile)))
				{
					QWL.WWL kind;
					if (this.ResolveSendTarget(devicePath, localPath, out kind, out target))
					{
						if (string.IsNullOrEmpty(target))
						{
							target = localPath;
						}
						JKN.I(MKN.Debug, KOL.I(13771), new object[]
						{
							target
						});
						GUX source = this.GetSendSource(kind, localPath, target);
						DWL eventArgs = new DWL(devicePath, localPath, target, source);
						this.OnFileSending(eventArgs);
						bool sent = this.SendFile(link, source);
						this.OnFileSent(eventArgs);
						if (sent)
						{
							this.transferredFileCount++;
						}
					}
					else
					{
						// A rejected file gets an error frame in place of data, so the device can
						// move on.
						this.SendError(link, string.Empty, target);
					}
				}
			}
			// A zero value ends the file list for the device.
			link.QL(0u);
			result = (failedFiles.Count == 0);
			if (result)
			{
				reply = link.BL();
			}
			else
			{
				reply = link.QL(failedFiles, -6, string.Empty);
			}
			return result;
		}

		private ICollection<string> GetRequestedFiles(CRX request)
		{
			List<string> files = new List<string>();
			// Names come from the second element of the request array. When MXL.I returns null the
			// list is empty, and only the terminator is sent.
			ERX entries = MXL.I(((ArrayList)request.I)[1]);
			if (entries != null)
			{
				foreach (object entry in (ArrayList)entries)
				{
					files.Add(Convert.ToString(entry));
				}
			}
			return files;
		}

		/// <summary>
		/// Each chunk goes out as code 12 followed by up to buffer.Length - 1 bytes. For example,
		/// with a 4096-byte buffer a 10000-byte file goes as payloads of 4095, 4095 and 1810 bytes.
		/// A single code byte follows: 0 when every byte was sent, 6 otherwise. The final code is
		/// skipped once ZL is set.
		/// </summary>
		protected bool SendFile(YLL link, KDN file)
		{
			bool result = false;
			if (file.SL)
			{
				try
				{
					using (Stream stream = file.HL(FileOptions.SequentialScan))
					{
						long sent = 0L;
						this.buffer[0] = 12;
						int read;
						while (!base.ZL && (read = stream.Read(this.buffer, 1, this.buffer.Length - 1)) > 0)
						{
							bool accepted = link.BL(this.buffer, 0, read + 1);
							if (!accepted)
							{
								break;
							}
							sent += (long)read;
						}
						result = (sent == stream.Length);
					}
					if (!base.ZL)
					{
						QWL.FileCode code = result ? QWL.FileCode.Success : QWL.FileCode.Error;
						result &= link.QL(new byte[]
						{
							(byte)code
						});
					}
				}
				catch (Exception ex)
				{
					JKN.I(KOL.I(13794), ex);
					// On a read or send exception, an error frame naming the file replaces the
					// closing code.
					this.SendError(link, string.Empty, IDN.I(file));
					result = false;
				}
			}
			else
			{
				this.SendError(link, string.Empty, IDN.I(file));
				result = false;
			}
			return result;
		}

		/// <summary>
		/// With no message given, one is formatted from the path. The frame is code 6 followed by
		/// the UTF-8 text, all built in the shared buffer.
		/// </summary>
		private bool SendError(YLL link, string message, string path)
		{
			if (string.IsNullOrEmpty(message))
			{
				message = OPL.I(KOL.I(13829), path);
			}
			JKN.I(message);
			this.buffer[0] = 6;
			int count = Encoding.UTF8.GetBytes(message, 0, message.Length, this.buffer, 1);
			return link.BL(this.buffer, 0, count + 1);
		}

		/// <summary>
		/// Reads frame pairs: a device path, then a local path. A zero-length local path ends the
		/// batch. Either frame over 4096 bytes is treated as the stream falling out of step: the
		/// first bytes are logged (at most 108 through SEN.Z, 256 as text), and YB(false) aborts.
		/// The result is the AND of every file's result.
		/// </summary>
		protected bool ReceiveFiles(YLL link)
		{
			bool result = true;
			int remaining;
			int length;
			int fileCount = 0;
			while (base.KB && (length = link.QL(this.buffer, 0, this.buffer.Length, out remaining)) > 0)
			{
				if (length > 4096)
				{
					JKN.I(KOL.I(13884), MKN.Error);
					JKN.Z(SEN.I(RYN.I(length + remaining)), MKN.Error);
					JKN.I(SEN.Z(this.buffer, 0, System.Math.Min(length, 108), true), MKN.Error);
					string text = Encoding.UTF8.GetString(this.buffer, 0, System.Math.Min(256, length));
					JKN.I(string.Format(KOL.I(13911), length), MKN.Error);
					if (!string.IsNullOrEmpty(text))
					{
						JKN.I(text, MKN.Error);
					}
					result = false;
					base.YB(false);
					break;
				}
				string devicePath = Encoding.UTF8.GetString(this.buffer, 0, length);
				length = link.QL(this.buffer, 0, this.buffer.Length, out remaining);
				if (length > 4096)
				{
					string text = Encoding.UTF8.GetString(this.buffer, 0, System.Math.Min(256, length));
					JKN.I(string.Format(KOL.I(14000), length), MKN.Error);
					if (!string.IsNullOrEmpty(text))
					{
						JKN.I(text, MKN.Error);
					}
					result = false;
					base.YB(false);
					break;
				}
				if (length > 0)
				{
					string localPath = Encoding.UTF8.GetString(this.buffer, 0, length);
					result &= this.ReceiveFile(link, devicePath, localPath);
					fileCount++;
				}
				else
				{
					break;
				}
			}
			JKN.I(string.Format(KOL.I(14089), fileCount), MKN.Info);
			return result;
		}

		private bool ReceiveFile(YLL link, string devicePath, string localPath)
		{
			bool detailedLogging = JKN.I(MKN.Debug);
			if (detailedLogging)
			{
				JKN.I(MKN.Debug, KOL.I(14128), new object[]
				{
					localPath,
					devicePath
				});
			}
			if (!string.IsNullOrEmpty(localPath))
			{
				// Paths that start with the device id, in any letter case, are first mapped
				// through PL.QL.
				if (localPath.StartsWith(this.deviceId, StringComparison.OrdinalIgnoreCase))
				{
					localPath = this.backupDirectory.PL.QL(this.deviceId, localPath);
				}
			}
			string target;
			bool success = true;
			QWL.WWL kind;
			bool accepted = this.ResolveReceiveTarget(devicePath, localPath, out kind, out target);
			if (accepted && !string.IsNullOrEmpty(target))
			{
				if (JKN.I(MKN.Info) && !detailedLogging)
				{
					JKN.I(MKN.Info, KOL.I(14128), new object[]
					{
						localPath,
						devicePath
					});
				}
				bool opened = false;
				try
				{
					// The receiving event fires with the opened target before writing. The
					// received event fires after the stream is closed, even when the data failed.
					GUX file = this.GetReceiveTarget(kind, localPath, target);
					DWL eventArgs = new DWL(devicePath, localPath, target, file);
					this.OnFileReceiving(eventArgs);
					using (Stream stream = file.ZL(FileOptions.SequentialScan))
					{
						opened = true;
						success = this.ReceiveFileData(link, stream, devicePath);
					}
					this.OnFileReceived(eventArgs);
					if (success)
					{
						// A special file whose name matches either of the two manifest names marks
						// the manifest as received and replaces manifestEntries.
						if (kind == QWL.WWL.Z)
						{
							if (string.Equals(file.XL, KOL.I(13397), StringComparison.OrdinalIgnoreCase) || string.Equals(file.XL, KOL.I(13424), StringComparison.OrdinalIgnoreCase))
							{
								this.manifestReceived = true;
								this.manifestEntries = RXL.I;
							}
						}
						if (file.SL)
						{
							file.LL = DateTime.Now;
							this.receivedFiles[NKN.I(localPath)] = file;
						}
					}
					else
					{
						JKN.I(MKN.Error | MKN.Info, KOL.I(14173), new object[]
						{
							devicePath
						});
						try
						{
							// A failed transfer deletes the partial file. A failure of that delete
							// is only logged.
							file.IL();
						}
						catch (Exception deleteError)
						{
							JKN.I(KOL.I(14268), deleteError);
						}
					}
				}
				catch (Exception ex)
				{
					JKN.I(KOL.I(14307), ex);
					// Only when the stream never opened is the file's data still unread on the
					// link. It is drained here, with no output, to keep later frames aligned.
					if (!opened)
					{
						success = this.ReceiveFileData(link, null, devicePath);
					}
				}
				return success;
			}
			// Rejected or targetless files still have their data read and discarded, for the same
			// alignment reason.
			success = this.ReceiveFileData(link, null, devicePath);
			return success;
		}

		private bool ReceiveFileData(YLL link, Stream output)
		{
			return this.ReceiveFileData(link, output, string.Empty);
		}

		/// <summary>
		/// Reads frames until code 0 or a remote error ends the file. A data frame may be longer
		/// than the first read: the first part is written after its code byte, and the rest comes
		/// through link.QL.DL in buffer-sized pieces. A write error drops the output but keeps
		/// reading, so the link stays in step.
		/// </summary>
		private bool ReceiveFileData(YLL link, Stream output, string name)
		{
			bool success = true;
			bool finished = false;
			QWL.FileCode previousCode = QWL.FileCode.Success;
			int remaining;
			int length;
			while (base.KB && !finished && (length = link.QL(this.buffer, 0, this.buffer.Length, out remaining)) > 0)
			{
				QWL.FileCode code = (QWL.FileCode)this.buffer[0];
				if (code == QWL.FileCode.Success)
				{
					success = true;
					finished = true;
				}
				else if (code == QWL.FileCode.Data)
				{
					if (output != null)
					{
						try
						{
							output.Write(this.buffer, 1, length - 1);
						}
						catch (Exception ex)
						{
							success = false;
							JKN.Z(KOL.I(14362), ex);
							output = null;
						}
					}
					while (base.KB && remaining > 0 && (length = link.QL.DL(this.buffer, 0, System.Math.Min(remaining, this.buffer.Length))) > 0)
					{
						if (output != null)
						{
							try
							{
								output.Write(this.buffer, 0, length);
							}
							catch (Exception ex)
							{
								success = false;
								JKN.Z(KOL.I(14362), ex);
								output = null;
							}
						}
						remaining -= length;
					}
				}
				else if (code == QWL.FileCode.RemoteError)
				{
					success = true;
					if (previousCode != QWL.FileCode.Data)
					{
						JKN.I(string.Format(KOL.I(14413), Encoding.UTF8.GetString(this.buffer, 1, length - 1), name), MKN.Error);
					}
					while (base.KB && remaining > 0 && (length = link.QL.DL(this.buffer, 0, System.Math.Min(remaining, this.buffer.Length))) > 0)
					{
						remaining -= length;
					}
					if (previousCode != QWL.FileCode.Data)
					{
						string text = Encoding.UTF8.GetString(this.buffer, 1, remaining);
						JKN.I(text, MKN.Error);
					}
					finished = true;
				}
				else
				{
					// Any other code, including 6, is logged with a dump of the frame, marks
					// failure and calls YB(false).
					JKN.I(string.Format(KOL.I(14492), new object[]
					{
						code,
						length,
						Encoding.UTF8.GetString(this.buffer, 1, length - 1),
						name
					}), MKN.Error);
					JKN.I(KOL.I(13884), MKN.Error);
					JKN.Z(SEN.I(RYN.I(length + remaining)), MKN.Error);
					JKN.I(SEN.Z(this.buffer, 0, System.Math.Min(length, 108), true), MKN.Error);
					success = false;
					base.YB(false);
				}
				previousCode = code;
			}
			FileStream fileStream = output as FileStream;
			// Only a successful FileStream gets its time set by KYN.I.
			if (success && fileStream != null)
			{
				KYN.I(fileStream, DateTime.Now);
			}
			return success;
		}

		private bool TryGetSpecialFile(string devicePath, ref string name, ref string target)
		{
			bool found = false;
			string specialTarget;
			found = this.specialFiles.TryGetValue(name, out specialTarget);
			if (found)
			{
				target = specialTarget;
			}
			return found;
		}

		/// <summary>
		/// Mirrors ResolveSendTarget, except the lookup, the hook and the event use the short name
		/// PL.DL gives for the local path.
		/// </summary>
		private bool ResolveReceiveTarget(string devicePath, string localPath, out QWL.WWL kind, out string target)
		{
			kind = QWL.WWL.I;
			target = localPath;
			string name = this.backupDirectory.PL.DL(localPath);
			bool special;
			bool accepted = special = this.TryGetSpecialFile(devicePath, ref name, ref target);
			if (special)
			{
				kind = QWL.WWL.Z;
			}
			if (!accepted)
			{
				accepted = this.CanReceiveFile(devicePath, name, ref target);
				DWL eventArgs = new DWL(devicePath, name, target);
				if (accepted)
				{
					eventArgs.BL = false;
				}
				else
				{
					eventArgs.BL = true;
				}
				this.OnFileReceiving(eventArgs);
				accepted = !eventArgs.BL;
				if (eventArgs.Cancel)
				{
					base.YB(false);
					return false;
				}
				target = eventArgs.OL;
				if (XXL.I(target, localPath))
				{
					kind = QWL.WWL.DL;
				}
			}
			return accepted;
		}

		/// <summary>
		/// In manifest mode, the manifest is loaded on first use if its file exists. Only an empty
		/// path gets entries: manifest entries whose ki equals OQL.I, keyed by kf, plus existing
		/// received files absent from the manifest. In file-system mode, the directory's items that
		/// pass XXL.I are listed. Any exception returns null.
		/// </summary>
		private FRX GetDirectoryContents(string path)
		{
			FRX result;
			try
			{
				FRX contents = new FRX();
				if (!this.listsFileSystem)
				{
					IDictionary<string, BQL> entries = this.manifestEntries;
					if (entries == null)
					{
						GUX manifestFile = WQL.I(this.device, this.backupDirectory);
						if (manifestFile.SL)
						{
							WQL manifest = new WQL(manifestFile);
							this.manifestEntries = (entries = manifest.I);
						}
					}
					if (entries != null)
					{
						if (string.IsNullOrEmpty(path))
						{
							foreach (BQL entry in entries.Values)
							{
								if (base.ZL)
								{
									break;
								}
								if (entry.ki == OQL.I)
								{
									contents.Add(entry.kf, this.DescribeEntry(entry));
								}
							}
							foreach (KeyValuePair<string, GUX> received in this.receivedFiles)
							{
								if (!this.manifestEntries.ContainsKey(received.Key))
								{
									if (received.Value.SL)
									{
										contents.Add(received.Key, this.DescribeItem(received.Value));
									}
								}
							}
						}
					}
				}
				else
				{
					NUX directory = this.backupDirectory;
					if (!string.IsNullOrEmpty(path))
					{
						directory = this.backupDirectory.UL(path);
					}
					if (directory.SL)
					{
						ICollection<UUX> items = directory.QW(IUX.All);
						foreach (UUX item in items)
						{
							if (XXL.I(item.XL, KOL.I(14644)))
							{
								contents.Add(item.XL, this.DescribeItem(item));
							}
						}
					}
				}
				result = contents;
				return result;
			}
			catch (Exception ex)
			{
				JKN.I(KOL.I(14661), ex);
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Size stays 0 except for files that SXL.I can resolve. Unknown kinds keep the default
		/// type string.
		/// </summary>
		private FRX DescribeItem(UUX item)
		{
			FRX description = new FRX();
			description.Add(KOL.I(8280), item.WL);
			string type = KOL.I(14716);
			long size = 0L;
			CUX kind = item.OL;
			if (kind == CUX.Directory)
			{
				type = KOL.I(14751);
			}
			else if (kind == CUX.File)
			{
				type = KOL.I(8367);
				TUX file = SXL.I(item);
				if (file != null)
				{
					size = file.JL;
				}
			}
			else if (kind == CUX.SymbolicLink)
			{
				type = KOL.I(14790);
			}
			description.Add(KOL.I(8325), size);
			description.I(KOL.I(8346), type);
			return description;
		}

		/// <summary>
		/// Uses the same three keys as DescribeItem, taking name and size from the manifest entry.
		/// </summary>
		private FRX DescribeEntry(BQL entry)
		{
			FRX description = new FRX();
			description.Add(KOL.I(8280), entry.kn);
			description.Add(KOL.I(8325), entry.kq);
			string value;
			if (entry.ki == OQL.I)
			{
				value = KOL.I(8367);
			}
			else if (entry.ki == OQL.Z)
			{
				value = KOL.I(14751);
			}
			else if (entry.ki == OQL.DL)
			{
				value = KOL.I(14790);
			}
			else
			{
				value = KOL.I(14716);
			}
			description.I(KOL.I(8346), value);
			return description;
		}

		protected CRX CreateInfo()
		{
			AVL info = this.device.I;
			FRX fRX = new FRX();
			fRX.I(KOL.I(14819), info.I);
			fRX.I(KOL.I(14846), info.BL);
			fRX.I(KOL.I(14869), info.VL);
			// A new GUID is made on each call, formatted with the KOL.I(14903) specifier and
			// upper-cased.
			fRX.I(KOL.I(14894), Guid.NewGuid().ToString(KOL.I(14903)).ToUpper());
			fRX.I(KOL.I(14906), info.QL);
			fRX.Add(KOL.I(14915), DateTime.Now);
			fRX.I(KOL.I(14948), info.Z);
			fRX.I(KOL.I(14973), info.I.ToString());
			fRX.I(KOL.I(15004), info.WL);
			fRX.I(KOL.I(15031), info.LL);
			fRX.I(KOL.I(15066), KOL.I(15089));
			fRX.I(KOL.I(15102), this.device.I.ToUpper());
			fRX.I(KOL.I(15137), VDL.I.ToString());
			return new CRX(fRX);
		}

		protected CRX CreateIncrementalStatus()
		{
			return this.CreateStatus(false);
		}

		protected CRX CreateFullStatus()
		{
			return this.CreateStatus(true);
		}

		/// <summary>
		/// Records the current time, the full-backup flag and a fresh GUID. The value at key
		/// KOL.I(5097) depends on whether the device's major version is at least 10.
		/// </summary>
		protected CRX CreateStatus(bool isFullBackup)
		{
			FRX fRX = new FRX();
			fRX.I(KOL.I(15166), KOL.I(15189));
			fRX.Add(KOL.I(13204), DateTime.Now);
			fRX.Add(KOL.I(13544), isFullBackup);
			fRX.I(KOL.I(15196), KOL.I(15223));
			fRX.I(KOL.I(15240), Guid.NewGuid().ToString());
			string value = KOL.I(15249);
			if (this.device.I.I.Major >= 10)
			{
				value = KOL.I(15256);
			}
			fRX.I(KOL.I(5097), value);
			return new CRX(fRX);
		}

		/// <summary>
		/// The first byte of every file frame. SendFile sends Data chunks and closes with Success
		/// or Error, and SendError frames also use Error. ReceiveFileData ends a file on Success or
		/// RemoteError.
		/// </summary>
		private enum FileCode : byte
		{
			Success = 0,
			Error = 6,
			RemoteError = 11,
			Data = 12
		}

		public enum WWL
		{
			I = 0,
			Z = 1,
			DL = 2
		}
	}
}
