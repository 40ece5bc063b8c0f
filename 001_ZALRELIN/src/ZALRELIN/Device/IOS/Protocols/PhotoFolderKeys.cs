using A;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The device's photo folders that BackupPhotoLibrarySaver moves aside under PhotoLibrary_MGBAK
	/// and back. No file gives the names: its twin CBB (the IGB copy's photo library saver) reads
	/// each at the same place from the hidden table IGB, so each name is that lookup, which fails
	/// here (the table is absent).
	/// </summary>
	internal static class PhotoFolderKeys {
		public static string PhotoAlbumDirectory { get { return IGB.I(7954); } }
		public static string PhotoAlbumDirectory_MGBAK { get { return IGB.I(8027); } }
		public static string Metadata { get { return IGB.I(8114); } }
		public static string Metadata_MGBAK { get { return IGB.I(8197); } }
		public static string Thumbnails { get { return IGB.I(8294); } }
		public static string Thumbnails_MGBAK { get { return IGB.I(8341); } }
		public static string APMAlbumStreams { get { return IGB.I(8406); } }
		public static string APMAlbumStreams_MGBAK { get { return IGB.I(8461); } }
		public static string APMThumbnails { get { return IGB.I(8534); } }
		public static string APMThumbnails_MGBAK { get { return IGB.I(8589); } }
		public static string APMAlbum { get { return IGB.I(8719); } }
	}
}
