using System;
using System.IO;
using System.Text;
using A;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
	public class BackupFileKindTests
	{
		// What BFL's scan does with each file it finds: a Desktop backup (a zip archive with its
		// schema) is kind 1 and becomes a WFL whose read kind follows the schema's version; a
		// BlackBerry 10 backup (a tar archive) is kind 2; any other file is neither.
		[Fact]
		public void The_scan_tells_Desktop_and_BlackBerry_10_backups_from_other_files()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string desktop = Path.Combine(folder, "desktop.bbb");
				using (ZipOutputStream zip = new ZipOutputStream(File.Create(desktop)))
				{
					zip.PutNextEntry(new ZipEntry("schema.xml"));
					byte[] schema = Encoding.UTF8.GetBytes("<backup><v>1.3.0</v><tables/></backup>");
					zip.Write(schema, 0, schema.Length);
				}
				string bb10 = Path.Combine(folder, "bb10.bbb");
				byte[] tar = new byte[512];
				Encoding.ASCII.GetBytes("ustar").CopyTo(tar, 257);
				File.WriteAllBytes(bb10, tar);
				string other = Path.Combine(folder, "notes.bbb");
				File.WriteAllText(other, "not a backup");

				Assert.Equal(1, YDW.qm(desktop));
				Assert.Equal(2, YDW.qm(bb10));
				Assert.Equal(0, YDW.qm(other));

				WFL backup = YDW.qn(desktop);
				Assert.Equal("1.3.0", backup.NL);
				Assert.Equal(QFL.DL, backup.ReadKind);
				Assert.Equal(desktop, backup.Z);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
