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
	/// <summary>
	/// afc error 
	/// </summary>
	public enum AFCErrorCode
	{
		/// <summary>
		/// Values run 0 to 23 in order. Then MUX_ERROR jumps to 30, and the next three follow as
		/// 31, 32 and 33, leaving 24 to 29 unnamed.
		/// </summary>
		Success = 0,
		Unknown,
		BadHeader,
		NoResources,
		ReadError,
		WriteError,
		UnknownPacket,
		InvalidArgument,
		NotFound,
		IsDirectory,
		Permission,
		NotConnected,
		Timeout,
		Overrun,
		EOF,
		Unsupported,
		FileExists,
		Busy,
		NotEnoughSpace,
		OP_WOULD_BLOCK,
		IO_ERROR,
		OP_INTERRUPTED,
		OP_IN_PROGRESS,
		INTERNAL_ERROR,
		MUX_ERROR = 30,
		NO_MEM,
		NOT_ENOUGH_DATA,
		DIR_NOT_EMPTY,
		FORCE_SIGNED_TYPE = -1,
	}

	/// <summary>
	/// Values are positional from INVALID = 0 through FILE_WRITE_OFFSET = 40. Inserting or
	/// reordering a member shifts every later value.
	/// </summary>
	public enum AFCOperation : ulong
	{
		INVALID,
		STATUS,
		DATA,
		READ_DIR,
		READ_FILE,
		WRITE_FILE,
		WRITE_PART,
		TRUNCATE,
		REMOVE_PATH,
		MAKE_DIR,
		GET_FILE_INFO,
		GET_DEVINFO,
		WRITE_FILE_ATOM,
		FILE_OPEN,
		FILE_OPEN_RES,
		FILE_READ,
		FILE_WRITE,
		FILE_SEEK,
		FILE_TELL,
		FILE_TELL_RES,
		FILE_CLOSE,
		FILE_SET_SIZE,
		GET_CON_INFO,
		SET_CON_OPTIONS,
		RENAME_PATH,
		SET_FS_BS,
		SET_SOCKET_BS,
		FILE_LOCK,
		MAKE_LINK,
		GET_FILE_HASH,
		SET_FILE_MOD_TIME,
		GET_FILE_HASH_RANGE,
		FILE_SET_IMMUTABLE_HINT,
		GET_SIZE_OF_PATH_CONTENTS,
		REMOVE_PATH_AND_CONTENTS,
		DIR_OPEN,
		DIR_OPEN_RESULT,
		DIR_READ,
		DIR_CLOSE,
		FILE_READ_OFFSET,
		FILE_WRITE_OFFSET,
	}

	/// <summary>
	/// Positional: None = 0 through RAppend = 6.
	/// </summary>
	public enum AFCFileMode
	{
		None,
		ReadOnly,
		ReadWrite,
		WriteNew,
		Truncate,
		Append,
		RAppend,
	}

	public enum AFCLinkType
	{
		Hard = 1,
		Symbol,
	}

	public enum AFCLockOperation
	{
		Shared = 5,
		Exclusive = 6,

		Unlock = 12
	}

	/// <summary>
	/// Flag values are single bits, so types combine with bitwise OR.
	/// </summary>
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
		/// 1 + 4 + 64 + 32 = 101, combining File, BlockDevice, FileMask and Link. AllFolder is
		/// Folder alone.
		/// </summary>
		AllFile = 1 + 4 + 64 + 32,
		AllFolder = 2
	}

	public delegate void AMDeviceListChangeEventHandler(AMDeviceListChangeEventArgs e);

	public enum AMDeviceSchedulerKey
	{
		Backup = 1,
		FileRelay = 2,
		AirTraffic = 3,
	}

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

	/// <summary>
	/// Byte-sized and positional: Link = 0 through Recovery = 5.
	/// </summary>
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
		/// 1 | 2 | 4 | 0x10 = 0x17. RestoreSettings and RestorePreserveCameraRoll are not part of
		/// the default.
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
		/// Same value as None, so Default selects no options, and HasFlag(Default) is true for any
		/// value.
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
