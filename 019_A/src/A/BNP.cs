using System;

namespace A
{
	/// <summary>
	/// State and capability flags of a device item (CXP.GL, JNP.GL). The callers give no table of
	/// values: they start an Android item at (BNP)391, which equals Visible | Sortable | Editable |
	/// Renamable | Deletable only with the bits chosen here (the readable FileItemAttributes also
	/// has 391 as its combined value), and an application item at (BNP)8, adding 16 and 64 while
	/// it moves. The other names get bits of their own.
	/// </summary>
	[Flags]
	public enum BNP
	{
		None = 0,
		I = 0,
		Visible = 1,
		Sortable = 2,
		Editable = 4,
		New = 8,
		Uploading = 16,
		Deleting = 32,
		Synchronizing = 64,
		Renamable = 128,
		Deletable = 256,
		Marked = 512,
		Saving = 1024,
		Removing = 2048,
		TitleSet = 4096,
		ChildSet = 8192,
		Path = 16384,
		CoverChanged = 32768,
		UnAvail = 65536,
		Unknown = 131072,
		WindowsMobile = 262144,
		Android = 524288,
		CalendarSync = 1048576,
		DP = 2097152,
		RP = 4194304,
		RJP = 8388608,
		// The names 003's photo service (the readable ImageDataSource) gives its folders and
		// photos: browsable, readable and insertable, with Renamable and Deletable, make the hub's
		// item start value 391 (which name takes which of the three low bits no file tells: a
		// guess); a folder or photo made on this computer and not yet on the phone, and one being
		// written to the phone, are the video item's RP and RJP (IN sets and clears them alike).
		Browsable = Visible,
		Readable = Sortable,
		Insertable = Editable,
		Local = RP,
		Writing = RJP
	}
}
