using System;

namespace A
{
	/// <summary>
	/// One media file of the phone (BWI), backed by its record. Its path is a path of the connection's file session (WmRapiConnection.JW), which opens and copies it.
	/// Written to fail plainly: no file shows how a media file's thumbnail, tags and root folder entry (MBS) are read from a Windows Phone.
	/// </summary>
	internal class OWI : DWI<ZALRELIN.Device.WinPhone.Serialization.MediaRecord>, OAP
	{
		private BWI owner;

		public OWI ()
		{
		}

		public OWI (BWI owner, MBS rootDir)
		{
			this.owner = owner;
			throw Missing ();
		}

		public OWI (BWI owner, string path, long size)
		{
			this.owner = owner;
			this.QT.Path = path;
			this.QT.Size = size;
		}

		private TMP Session
		{
			get { return ((YMP)this.owner.JU.JU).JW; }
		}

		public string AL
		{
			get { return this.QT.FileName; }
			set { this.QT.FileName = value; }
		}

		public string TL
		{
			get { return this.QT.Path; }
			set { this.QT.Path = value; }
		}

		/// <summary>
		/// A file is known by its path (BWI.UQ(object) compares the key's text with it).
		/// </summary>
		public string NL
		{
			get { return this.QT.Path; }
		}

		object RJP.NL
		{
			get { return this.NL; }
		}

		string CXP.AL
		{
			get { return this.AL; }
		}

		string CXP.TL
		{
			get { return this.TL; }
		}

		string FXP.DW
		{
			get { return this.QT.Title; }
			set { this.QT.Title = value; }
		}

		ZALRELIN.Device.MediaType FXP.LW
		{
			get { return this.QT.MediaType; }
		}

		long FXP.WW
		{
			get { return this.QT.Size; }
		}

		System.DateTime FXP.QW
		{
			get { return this.QT.AddedTime; }
		}

		System.DateTime FXP.BW
		{
			get { return this.QT.ModifiedTime; }
		}

		QNP CXP.JL
		{
			get { return this.QT.StoreMedium; }
		}

		BNP CXP.GL
		{
			get { return this.QT.Attributes; }
		}

		ZALRELIN.Device.MediaCategoryType UXP.DI
		{
			get { return this.QT.Category; }
		}

		System.IO.Stream CXP.YL (AKN mode, System.IO.FileOptions options)
		{
			return this.Session.QL (this.TL, mode, options);
		}

		XJN CXP.EL (GDN target, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return this.Session.Z (this.TL, target, handler, state);
		}

		XJN CXP.KL (KDN source, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return this.Session.I (this.TL, source, handler, state);
		}

		string WNP.LI { get { throw Missing(); } set { throw Missing(); } }
		string WNP.WI { get { throw Missing(); } set { throw Missing(); } }
		string WNP.QI { get { throw Missing(); } set { throw Missing(); } }
		int WNP.BI { get { throw Missing(); } set { throw Missing(); } }
		string CXP.HL { get { return this.QT.Extension; } }
		string CXP.ZL { get { return this.QT.MimeType; } }
		XJN CXP.FL(GDN I, System.Drawing.Size Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL) { throw Missing(); }
		XJN CXP.UL(KDN I, ZALRELIN.Device.SyncCompletedHandler Z, object DL) { throw Missing(); }
		double IXVONO.FN { get { throw Missing(); } }

		private static Exception Missing ()
		{
			return new NotSupportedException ("OWI: no file shows how a media file's thumbnail, tags and root folder entry (MBS) are read from a Windows Phone.");
		}
	}
}
