using System;
using A;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using ZALRELIN.Serialization;
using ZALRELIN.Common;

using AsyncTask = A.YMN;
using IAsyncTaskExecution = A.YMN;
using IAsyncTask = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols {
	public class FileRelayTask : AsyncTask {
		[Flags]
		private enum FileModes : int {
			Unknown = 0,
			FileTypeMask = 0xF000,
			PIPE = 0x1000,
			CHAR = 0x2000,
			DIR = 0x4000,
			REG = 0x8000,
			LINK = 0xA000,
			SOCK = 0xC000,
		}
		/// <summary>
		/// 10 MiB; TransferData reports progress inside a file only for written files larger than
		/// this.
		/// </summary>
		private const int PROGRESS_SLICE_LENGTH = 10 * 1048576;
		private const string TRAILER_NAME = "TRAILER!!!";
		public const string VarMobileLibraryPath = "/var/mobile/Library/";
		public const string PrivateVarMobileLibraryPath = "/private/var/mobile/Library/";
		public const string SMSAttachmentsFolder = "SMS/Attachments";
		public const string SMSPartsFolder = "SMS/Parts";
		private const int PROGRESS_BASESEED = 30;

		/// <summary>
		/// 初始化新实例
		/// </summary>
		public FileRelayTask(AMDevice device, string sourceName, string[] includeFolders, int fileCount, string destPath, SyncCompletedHandler completed, object userState) : base("Copy", completed, userState) {
			this.device = device;
			this.sourceName = sourceName;
			this.includeFolders = includeFolders;
			this.fileCount = fileCount;
			this.destPath = destPath;
			this.attachmentFiles = new List<string>();
			// Replaces the array just stored with one of equal length; the loop below reads the
			// parameter, which shadows the field, and fills it with resolved paths.
			this.includeFolders = new string[includeFolders.Length];

			string mobileLibraryPath;
			// Major version 5 and up use the /var form, older devices the /private/var form; the
			// SMS attachment and part prefixes follow the same choice.
			if (device.Info.ProductVersion.Major >= 5) {
				mobileLibraryPath = VarMobileLibraryPath;
			} else {
				mobileLibraryPath = PrivateVarMobileLibraryPath;
			}
			int index = 0;
			foreach (string folder in includeFolders) {
				this.includeFolders[index] = FilePath.Combine(mobileLibraryPath, folder);
				index++;
			}
			smsAttachmentsPath = FilePath.Combine(mobileLibraryPath, SMSAttachmentsFolder);
			smsPartsPath = FilePath.Combine(mobileLibraryPath, SMSPartsFolder);

			// Constructing the task is enough to queue it under the FileRelay scheduler key.
			device.AddTask(AMDeviceSchedulerKey.FileRelay, this);
		}

		/// <summary>
		/// 初始化新实例
		/// </summary>
		public FileRelayTask(AMDevice device, string sourceName, string includeFolder, int fileCount, string destPath, SyncCompletedHandler completed, object userState) : this(device, sourceName, new string[] { includeFolder }, fileCount, destPath, completed, userState) { }

		/// <summary>
		/// With fileCount 7, TotalSteps becomes 8: one step is taken once the source request is
		/// accepted and one per copied file. Returns false when the service fails to start or the
		/// request fails.
		/// </summary>
		protected override bool I(object workUserState) {
			using (FileRelayService service = new FileRelayService(device)) {
				if (service.Start()) {
					if (fileCount > 0) {
						this.TotalSteps = fileCount + 1;
					}
					if (service.SendRequestSource(sourceName)) {
						if (fileCount > 0) {
							this.CV();
						}
						using (Stream networkStream = service.Stream)
						using (GZipStream gZipStream = new GZipStream(networkStream, CompressionMode.Decompress, true))
							return ReceiveFilesFromDevice(gZipStream);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Case-insensitive prefix test against the resolved include folders in order; the first
		/// hit wins, and an empty string comes back when none match.
		/// </summary>
		private bool IsIncludeSource(string sourcePath, out string matchedIncludeFolder) {
			foreach (string folder in includeFolders) {
				if (sourcePath.StartsWith(folder, StringComparison.InvariantCultureIgnoreCase)) {
					matchedIncludeFolder = folder;
					return true;
				}
			}
			matchedIncludeFolder = string.Empty;
			return false;
		}

		private bool ReceiveFilesFromDevice(Stream fromStream) {
			bool succeed = false;
			int totalTransferedFileCount = 0;
			int fileOffset;
			long fileSize;
			byte[] buffer = new byte[65536];
			int receiveLen;
			// Each entry starts with the 76-byte odc cpio header (magic "070707") whose numeric
			// fields are octal text; a short read or a missing magic ends the loop and returns
			// whatever succeed last held.
			while (!ZL && (receiveLen = fromStream.Read(buffer, 0, 76)) >= 76) {
				totalLength += receiveLen;
				string bufferString = Encoding.UTF8.GetString(buffer, 0, 76);

				string xx = bufferString.Substring(0, 6);
				if (xx != "070707") {
					break;
				}
				// Octal fields by offset: mode at 18, mtime at 48 (11 digits), name size at 59,
				// file size at 65 (11 digits); a name size of "000012" gives 10 bytes.
				fileOffset = System.Convert.ToInt32(bufferString.Substring(59, 6), 8);
				FileModes fileMode = (FileModes)System.Convert.ToInt32(bufferString.Substring(18, 6), 8);

				if (fileOffset > 0) {
					fileSize = Convert.ToInt64(bufferString.Substring(65, 11), 8);

					if (fromStream.Read(buffer, 0, fileOffset) != fileOffset) {
						break;
					}
					totalLength += fileOffset;
					// Drops the first byte and the trailing NUL: with a name size of 10, bytes 1
					// to 8 become the 8-character path.
					string filePath = System.Text.Encoding.UTF8.GetString(buffer, 1, fileOffset - 2);
					if (string.Equals(filePath, TRAILER_NAME, StringComparison.InvariantCulture)) break;
					JKN.I(filePath, MKN.Debug);
					if ((fileMode & FileModes.REG) == FileModes.REG) {
						// The mtime in Unix seconds is compared against, and later stamped as, the
						// local file's creation time.
						long timeSinceRawOffset1970 = Convert.ToInt64(bufferString.Substring(48, 11), 8);
						DateTime fileDateTime = Atlas.Utility.DateTimeHelper.UnixDoubleToDateTime(timeSinceRawOffset1970);

						string matchSource;
						if (IsIncludeSource(filePath, out matchSource)) {
							string descPath = PathUtility.ReplaceInvalidPathChars(filePath, ' ');
							string filename = Path.GetFileName(descPath);
							if (!string.IsNullOrEmpty(filename)) {
								string scanedPath;
								string matchFolderName = Path.GetFileName(matchSource);
								// Keeps the matched folder's name when destPath does not already
								// end with it: for a match on .../Library/SMS and file
								// .../Library/SMS/sms.db, destPath C:\out gives SMS\sms.db, while
								// C:\out\SMS gives sms.db.
								if (!destPath.EndsWith(matchFolderName)) {
									scanedPath = descPath.Substring(matchSource.Length - matchFolderName.Length).TrimStart(new char[] { '/' }).Replace('/', Path.DirectorySeparatorChar);
								} else {
									scanedPath = descPath.Substring(matchSource.Length, descPath.Length - matchSource.Length).TrimStart(new char[] { '/' }).Replace('/', Path.DirectorySeparatorChar);
								}
								string dirPath = Path.Combine(destPath, scanedPath);
								// SMS attachments keep their relative directory but are stored
								// under the SHA-1 hash of the device path plus the original
								// extension; the unhashed device path goes into attachmentFiles.
								if (descPath.StartsWith(smsAttachmentsPath, StringComparison.InvariantCultureIgnoreCase)) {
									attachmentFiles.Add(filePath);
									string extensionName = Path.GetExtension(filename);

									// 以防万一，处理掉文件名可能超长的情况
									if (scanedPath.Length > 248) {
										scanedPath = scanedPath.Substring(0, 248);
									}
									string scanedDirPath = Path.GetDirectoryName(scanedPath).TrimStart(new char[] { Path.DirectorySeparatorChar });
									filename = Path.ChangeExtension(Hashing.GetSha1Hash(filePath, System.Text.Encoding.Unicode, true), extensionName);
									dirPath = PathUtility.Combine(destPath, scanedDirPath, filename);
								} else if (descPath.StartsWith(smsPartsPath, StringComparison.InvariantCultureIgnoreCase)) {
									attachmentFiles.Add(filePath);
								}

								if (fileSize > 0) {
									FileInfo file;
									// A path that FileInfo rejects falls back to the hashed name
									// directly under destPath.
									try {
										file = new FileInfo(dirPath);
									} catch (Exception) {
										scanedPath = Hashing.GetSha1Hash(filePath, System.Text.Encoding.Unicode, true);
										dirPath = Path.Combine(destPath, scanedPath);
										file = new FileInfo(dirPath);
									}
									// The same fallback applies when the resolved full path lands
									// outside destPath, for example through .. segments.
									if (!IsInsideFolder(destPath, file.FullName)) {
										scanedPath = Hashing.GetSha1Hash(filePath, System.Text.Encoding.Unicode, true);
										dirPath = Path.Combine(destPath, scanedPath);
										file = new FileInfo(dirPath);
									}
									bool isUnchanged = false;
									// Same length and a creation time equal to the device mtime
									// count as unchanged: the data is read and discarded and only
									// LastAccessTime is touched.
									if (file.Exists && file.Length == fileSize) {
										if (file.CreationTime == fileDateTime) {
											succeed = TransferData(fromStream, null, fileSize, buffer);
											file.LastAccessTime = DateTime.Now;
											isUnchanged = true;
										}
									}
									// A short read or cancellation ends the whole receive with
									// false; the creation-time stamp lets a later run see the file
									// as unchanged, and errors setting it are ignored.
									if (!isUnchanged) {
										if (!file.Directory.Exists) file.Directory.Create();
										using (FileStream toStream = File.Create(dirPath)) {
											succeed = TransferData(fromStream, toStream, fileSize, buffer);
										}
										if (succeed) {
											try {
												if (fileDateTime != DateTime.MinValue) {
													file.CreationTime = fileDateTime;
												}
											} catch {
											}
										} else {
											return false;
										}
									}
									totalTransferedFileCount++;

									// UV() is called once CurrentStep reaches TotalSteps.
									if (this.TotalSteps > 0) {
										this.CV();
										if (this.CurrentStep >= this.TotalSteps) {
											this.UV();
										}
									}
								}
							} else {
								// 忽略文件夹
								TransferData(fromStream, null, fileSize, buffer);
							}
						} else {
							// With a file count given, the first non-included entry after any
							// copied file ends the receive early with the current succeed value.
							if (totalTransferedFileCount > 0 && fileCount > 0) {
								break;
							}
							TransferData(fromStream, null, fileSize, buffer);
						}
						totalLength += fileSize;
					}
				}
			}
			// succeed holds the result of the last copy or unchanged-file read, so a stream with
			// no included non-empty file returns false.
			return succeed;
		}

		/// <summary>
		/// Appends exactly one separator to the full base path so C:\out does not match C:\outer\x;
		/// an empty base means the current directory.
		/// </summary>
		private static bool IsInsideFolder(string basePath, string fullPath) {
			string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 从流中读取数据到文件
		/// </summary>
		private bool TransferData(Stream fromStream, Stream toStream, long dataLength, byte[] buffer) {
			long totalReadLength = 0;
			int readCount;
			int lastPercent = 0;
			while (!ZL && (readCount = fromStream.Read(buffer, 0, (int)Math.Min((long)buffer.Length, dataLength - totalReadLength))) > 0) {
				totalReadLength += readCount;
				if (toStream != null) {
					toStream.Write(buffer, 0, readCount);
					if (dataLength > PROGRESS_SLICE_LENGTH) {
						// Each whole-percent rise is reported, as a file percentage when fileCount
						// is positive or as the overall byte total otherwise.
						int percent = (int)((totalReadLength * 100) / dataLength);
						if (percent > lastPercent) {
							lastPercent = percent;
							if (fileCount > 0) {
								this.YV(percent);
							} else {
								DoProgressChanged(totalLength + totalReadLength);
							}
						}
					}
				}
			}
			if (fileCount > 0) {
				this.YV(100);
			} else {
				DoProgressChanged(totalLength + totalReadLength);
			}
			return totalReadLength == dataLength;
		}

		/// <summary>
		/// 计算进度
		/// </summary>
		protected void DoProgressChanged(long hasTotalReadLength) {
			int progress = RoundProgressPercentage(hasTotalReadLength, PROGRESS_BASESEED);
			this.IW(progress);
		}

		/// <summary>
		/// Takes whole MiB, picks a band left from the square root of MiB over raiseSeed and
		/// interpolates inside it with PROGRESS_BASESEED. With seed 30: 15 MiB gives left 0 and 0.5
		/// - 0.0625, so 43; 30 MiB gives left 1 and 0.75 - 0.0625, so 68.
		/// </summary>
		public static int RoundProgressPercentage(long hasTotalReadLength, int raiseSeed) {
			if (hasTotalReadLength == 0) {
				return 0;
			}
			long fileSizeInMB = hasTotalReadLength / 1048576;
			int left = (int)Math.Sqrt((double)fileSizeInMB / raiseSeed);
			return (int)((1 - 1 / Math.Pow(2, left + 1) + (fileSizeInMB - PROGRESS_BASESEED * (Math.Pow(2, left + 1) - 1)) / (PROGRESS_BASESEED * Math.Pow(2, left + 1)) / Math.Pow(2, left + 2)) * 100);
		}

		public IList<string> AttachmentFiles {
			get {
				return attachmentFiles;
			}
		}

		private AMDevice device;
		private string sourceName;
		private string[] includeFolders;
		private string destPath;
		private int fileCount;
		private long totalLength;
		private List<string> attachmentFiles;
		private string smsAttachmentsPath;
		private string smsPartsPath;
	}
}
