/*
 * Declares value kinds, bit-flag sets and event delegate signatures for the iOS device code; there
 * is no logic or state here, only named constants whose numeric values matter wherever they are
 * combined or compared.
 */
using System;
using System.IO;
using System.Threading;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS
{
	/// <summary>
	/// NSPropertyList value type
	/// </summary>
	public enum NSValueType
	{
		/// <summary>
		/// Members take implicit values from 0, so NONE is 0 and LAST is 14; inserting a member
		/// renumbers every member after it.
		/// </summary>
		NONE,
		ID,
		CLASS,
		SEL,
		STRING,
		CHAR,
		SHORT,
		INT,
		LONG,
		FLOAT,
		DOUBLE,
		ARRAY,
		STRUCT,
		PTR,
		LAST
	}
}

namespace ZALRELIN.Device.IOS.Protocols
{
	[Flags]
	public enum FileType
	{
		None = 0,
		File = 1,
		Folder = 2,
		BlockDevice = 4,
		CharDevice = 8,
		FIFO = 16,
		Link = 32,
		FileMask = 64,
		Socket = 128,
		Unknown = 256,

		/// <summary>
		/// 1 + 4 + 64 + 32 = 101, i.e. File | BlockDevice | FileMask | Link; CharDevice, FIFO and
		/// Socket are not included.
		/// </summary>
		AllFile = 1 + 4 + 64 + 32,
		AllFolder = 2
	}

	public delegate void AMDeviceListChangeEventHandler(A.DeviceEventArgs e);

	public enum AMDeviceSchedulerKey
	{
		Backup = 1,
		FileRelay = 2,
		AirTraffic = 3,
	}

	/// <summary>
	/// Not marked [Flags], yet All = 7 is File | Folder | Symlink (1 + 2 + 4).
	/// </summary>
	public enum MbdbFileType
	{
		/// <summary>
		/// 文件
		/// </summary>
		File = 1,
		/// <summary>
		/// 文件夹
		/// </summary>
		Folder = 2,
		/// <summary>
		/// 符号链接
		/// </summary>
		Symlink = 4,
		/// <summary>
		/// 文件信息都包含
		/// </summary>
		All = 7
	}

	public enum MbdbProtectionClass : byte
	{
		Link,
		Complete,
		CompleteUnlessOpen,
		AccessAfterFirstUserAuth,
		Normal,
		Recovery
	}

	[Flags]
	public enum AppleRestoreOptions
	{
		None = 0,
		/// <summary>
		/// Evaluates to 0x17 (1 | 2 | 4 | 0x10), so RestoreSettings and RestorePreserveCameraRoll
		/// stay off.
		/// </summary>
		Default = RestoreSystemFiles | RestoreShouldReboot | RestoreCopyBackup | RemoveItemsNotRestored,
		RestoreSystemFiles = 1,
		RestoreShouldReboot = 2,
		RestoreCopyBackup = 4,
		RestoreSettings = 8,
		RemoveItemsNotRestored = 0x10,
		RestorePreserveCameraRoll = 0x20
	}

	[Flags]
	public enum AppleBackupOptions
	{
		None = 0,
		/// <summary>
		/// Default equals None, so a default backup sets no option bits.
		/// </summary>
		Default = 0,
		BackupRestoreSystemFiles = 1,
		BackupPreserveSettings = 2,
		BackupPreserveCameraRoll = 4,
		ForceFullBackup = 8,
		BackupNotifySpringBoard = 0x10
	}

	public enum AppleMobileServiceType
	{
		Unknown = 0,
		Apple = 1,
		MobileGo = 2
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public enum SyncMediaType
	{
		Media = 0,
		Photo = 1,
		Ringtone = 2,
	}

	public delegate void DeviceArriveEventHandler(object sender, DeviceArriveEventArgs e);

	public delegate void BackupFileEventHandler(object sender, BackupFileEventArgs e);

	public delegate void BackupFileCompletedEventHandler(object sender, BackupFileEventArgs e);
}
