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
	public delegate void AMDeviceNotificationEventHandler(object sender, string eventName);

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

	/// <summary>
	/// Device error codes use the 0xE80000xx range in declaration order. Undefined is the starting
	/// value before any attempt in Service and Session. DeviceDisconnected is returned when a
	/// service has no device id.
	/// </summary>
	public enum LockdownErrorCode : uint
	{
		Success = 0x0,
		Undefined = 0xE8000001,
		BadHeader = 0xE8000002,
		NoResources = 0xE8000003,
		Read = 0xE8000004,
		Write = 0xE8000005,
		UnknownPacket = 0xE8000006,
		InvalidArgument = 0xE8000007,
		NotFound = 0xE8000008,
		IsDirectory = 0xE8000009,
		Permission = 0xE800000A,
		NotConnected = 0xE800000B,
		TimeOut = 0xE800000C,
		Overrun = 0xE800000D,
		EOF = 0xE800000E,
		Unsupported = 0xE800000F,
		FileExists = 0xE8000010,
		Busy = 0xE8000011,
		Crypto = 0xE8000012,
		InvalidResponse = 0xE8000013,
		MissingKey = 0xE8000014,
		MissingValue = 0xE8000015,
		GetProhibited = 0xE8000016,
		SetProhibited = 0xE8000017,
		RemoveProhibited = 0xE8000018,
		ImmutableValue = 0xE8000019,
		PasswordProtected = 0xE800001A,
		MissingHostID = 0xE800001B,
		InvalidHostID = 0xE800001C,
		SessionActive = 0xE800001D,
		SessionInactive = 0xE800001E,
		MissingSessionID = 0xE800001F,
		InvalidSessionID = 0xE8000020,
		MissingService = 0xE8000021,
		InvalidService = 0xE8000022,
		InvalidCheckin = 0xE8000023,
		CheckinTimeout = 0xE8000024,
		MissingPairRecord = 0xE8000025,
		InvalidActivationRecord = 0xE8000026,
		MissingActivationRecord = 0xE8000027,
		WrongDroid = 0xE8000028,
		SUVerification = 0xE8000029,
		SUPatch = 0xE800002A,
		SUFirmware = 0xE800002B,
		ProvisioningProfileNotValid = 0xE800002C,
		SendMessage = 0xE800002D,
		ReceiveMessage = 0xE800002E,
		MissingOptions = 0xE800002F,
		MissingImageType = 0xE8000030,
		DigestFailed = 0xE8000031,
		StartService = 0xE8000032,
		InvalidDiskImage = 0xE8000033,
		MissingDigest = 0xE8000034,
		Mux = 0xE8000035,
		ApplicationAlreadyInstalled = 0xE8000036,
		ApplicationMoveFailed = 0xE8000037,
		ApplicationSINFCaptureFailed = 0xE8000038,
		ApplicationSandboxFailed = 0xE8000039,
		ApplicationVerificationFailed = 0xE800003A,
		ArchiveDestructionFailed = 0xE800003B,
		BundleVerificationFailed = 0xE800003C,
		CarrierBundleCopyFailed = 0xE800003D,
		CarrierBundleDirectoryCreationFailed = 0xE800003E,
		CarrierBundleMissingSupportedSIMs = 0xE800003F,
		CommCenterNotificationFailed = 0xE8000040,
		ContainerCreationFailed = 0xE8000041,
		ContainerP0wnFailed = 0xE8000042,
		ContainerRemovalFailed = 0xE8000043,
		EmbeddedProfileInstallFailed = 0xE8000044,
		Error = 0xE8000045,
		ExecutableTwiddleFailed = 0xE8000046,
		ExistenceCheckFailed = 0xE8000047,
		InstallMapUpdateFailed = 0xE8000048,
		ManifestCaptureFailed = 0xE8000049,
		MapGenerationFailed = 0xE800004A,
		MissingBundleExecutable = 0xE800004B,
		MissingBundleIdentifier = 0xE800004C,
		MissingBundlePath = 0xE800004D,
		MissingContainer = 0xE800004E,
		NotificationFailed = 0xE800004F,
		PackageExtractionFailed = 0xE8000050,
		PackageInspectionFailed = 0xE8000051,
		PackageMoveFailed = 0xE8000052,
		PathConversionFailed = 0xE8000053,
		RestoreContainerFailed = 0xE8000054,
		SeatbeltProfileRemovalFailed = 0xE8000055,
		StageCreationFailed = 0xE8000056,
		SymlinkFailed = 0xE8000057,
		iTunesArtworkCaptureFailed = 0xE8000058,
		iTunesMetadataCaptureFailed = 0xE8000059,
		AlreadyArchived = 0xE800005A,
		ServiceLimit = 0xE800005B,
		/// <summary>
		/// Returned by the session's reconnect path and by a service start that swallowed its
		/// exception.
		/// </summary>
		InvalidPairRecord = 0xE800005C,
		ServiceProhibited = 0xE800005D,
		CheckinSetupFailed = 0xE800005E,
		CheckinConnectionFailed = 0xE800005F,
		CheckinReceiveFailed = 0xE8000060,
		CheckinResponseFailed = 0xE8000061,
		CheckinSendFailed = 0xE8000062,
		MuxCreateListener = 0xE8000063,
		MuxGetListener = 0xE8000064,
		MuxConnect = 0xE8000065,
		UnknownCommand = 0xE8000066,
		APIInternal = 0xE8000067,
		SavePairRecordFailed = 0xE8000068,
		CheckinOutOfMemory = 0xE8000069,
		DeviceTooNew = 0xE800006A,
		DeviceRefNoGood = 0xE800006B,
		CannotTranslate = 0xE800006C,
		MobileImageMounterMissingImageSignature = 0xE800006D,
		MobileImageMounterResponseCreationFailed = 0xE800006E,
		MobileImageMounterMissingImageType = 0xE800006F,
		MobileImageMounterMissingImagePath = 0xE8000070,
		MobileImageMounterImageMapLoadFailed = 0xE8000071,
		MobileImageMounterAlreadyMounted = 0xE8000072,
		MobileImageMounterImageMoveFailed = 0xE8000073,
		MobileImageMounterMountPathMissing = 0xE8000074,
		MobileImageMounterMountPathNotEmpty = 0xE8000075,
		MobileImageMounterImageMountFailed = 0xE8000076,
		MobileImageMounterTrustCacheLoadFailed = 0xE8000077,
		MobileImageMounterDigestFailed = 0xE8000078,
		MobileImageMounterDigestCreationFailed = 0xE8000079,
		MobileImageMounterImageVerificationFailed = 0xE800007A,
		MobileImageMounterImageInfoCreationFailed = 0xE800007B,
		MobileImageMounterImageMapStoreFailed = 0xE800007C,
		BonjourSetup = 0xE800007D,
		DeviceOSVersionTooLow = 0xE800007E,
		NoWifiSyncSupport = 0xE800007F,
		DeviceFamilyNotSupported = 0xE8000080,
		EscrowLocked = 0xE8000081,
		PairingProhibited = 0xE8000082,
		ProhibitedBySupervision = 0xE8000083,
		DeviceDisconnected = 0xE8000084,
		TooBig = 0xE8000085,
		PackagePatchFailed = 0xE8000086,
		IncorrectArchitecture = 0xE8000087,
		PluginCopyFailed = 0xE8000088,
		BreadcrumbFailed = 0xE8000089,
		BreadcrumbUnlock = 0xE800008A,
		GeoJSONCaptureFailed = 0xE800008B,
		NewsstandArtworkCaptureFailed = 0xE800008C,
		MissingCommand = 0xE800008D,
		NotEntitled = 0xE800008E,
		MissingPackagePath = 0xE800008F,
		MissingContainerPath = 0xE8000090,
		MissingApplicationIdentifier = 0xE8000091,
		MissingAttributeValue = 0xE8000092,
		LookupFailed = 0xE8000093,
		DictCreationFailed = 0xE8000094,
		UserDeniedPairing = 0xE8000095,
		PairingDialogResponsePending = 0xE8000096,
		InstallProhibited = 0xE8000097,
		UninstallProhibited = 0xE8000098,
		FMiPProtected = 0xE8000099,
		MCProtected = 0xE800009A,
		MCChallengeRequired = 0xE800009B,
		MissingBundleVersion = 0xE800009C,

		/// <summary>
		/// These two sit in a separate 0xE80100xx range. EscrowFailure is the code that makes a
		/// service mark the escrow bag invalid.
		/// </summary>
		ProfileNotFound = 0xE80100E5,
		EscrowFailure = 0xE80100E6,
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
