/*
 * Wraps a KDN so it can be used as the meta-tag library's IFileAbstraction. Its name comes from
 * the KDN viewed as KUX, reading opens a random-access stream from it, and any request for a write
 * stream throws.
 */
using System;
using System.IO;
using static Syromex.Multimedia.MetaTags.AbstractMetaFile;

namespace A
{
	public class JNS : IFileAbstraction
	{
		private KDN file;

		public JNS(KDN file)
		{
			this.file = file;
		}

		public string Name
		{
			get
			{
				return ((KUX)this.file).XL;
			}
		}

		public Stream ReadStream
		{
			get
			{
				return this.file.HL(FileOptions.RandomAccess);
			}
		}

		public Stream WriteStream
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// A null stream is ignored, so callers may pass whatever ReadStream gave them.
		/// </summary>
		public void CloseStream(Stream stream)
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
	}
}
