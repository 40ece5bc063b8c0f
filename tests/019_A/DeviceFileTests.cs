using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
	public class DeviceFileTests
	{
		class Filter : XNP
		{
			public string[] JW { get; set; }
			public JXP AW { get { return null; } }
			public NNP TW { get { return default(NNP); } }
		}

		// A device file whose store opens a write request write-only, as AFC does.
		class DeviceFile : CXP
		{
			public readonly List<AKN> Opens = new List<AKN>();
			public string AL { get { return "a.txt"; } }
			public string TL { get { return "/a.txt"; } }
			public string HL { get { return "/"; } }
			public string ZL { get { return "text"; } }
			public QNP JL { get { return default(QNP); } }
			public BNP GL { get { return default(BNP); } }
			public Stream YL(AKN access, FileOptions options)
			{
				Opens.Add(access);
				byte[] content = { 1, 2, 3 };
				return access == AKN.Read ? new MemoryStream(content, false) : new MemoryStream(new byte[0], true);
			}
			public XJN EL(GDN target, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
			public XJN KL(KDN source, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
			public XJN FL(GDN target, Size size, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
			public XJN UL(KDN source, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
		}

		static byte[] ReadAll(Stream stream)
		{
			using (stream)
			using (var copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				return copy.ToArray();
			}
		}

		[Fact]
		public void Extension_filter_keeps_paths_whatever_the_case_of_either_side()
		{
			var filter = new Filter { JW = new[] { "MP3", "jpg" } };
			ICollection<string> kept = USP.I(filter, new[] { "a.mp3", "b.JPG", "c.txt", "d.Mp3", "noext" });
			Assert.Equal(new[] { "a.mp3", "b.JPG", "d.Mp3" }, kept);
		}

		[Fact]
		public void Device_file_sources_open_the_item_for_reading()
		{
			var item = new DeviceFile();
			Assert.Equal(new byte[] { 1, 2, 3 }, ReadAll(new FSP(item).HL(FileOptions.None)));
			using (var source = new KSP(item))
				Assert.Equal(new byte[] { 1, 2, 3 }, ReadAll(source.HL(FileOptions.None)));
			Assert.Equal(new[] { AKN.Read, AKN.Read }, item.Opens.ToArray());
		}
	}
}
