using System;
using System.Collections.Generic;
using System.IO;
using A;
using Xunit;

namespace Tests
{
	public class BackupDeviceTests
	{
		// A backup file made by YRL with two contacts, saved and closed, then opened again as a
		// device: its contacts list loads both, with the values written.
		[Fact]
		public void A_backup_with_two_contacts_reads_back_as_a_device()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_.bak");
			try
			{
				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.Z))
				{
					SRP contacts = ((AML)device.BW).EJ;
					RRP ann = contacts.Z("Ann", null, "Smith");
					((HRP)ann.OO).Z("mobile", "555-0101");
					contacts.Z("Bob", null, "Jones");
					Assert.True(((FIN)contacts).LL(null, null).VB());
				}
				Assert.True(File.Exists(path));

				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.DL))
				{
					SRP contacts = ((AML)device.BW).EJ;
					Assert.True(((HIN)contacts).I(null, null).VB());
					var names = new List<string>();
					foreach (RRP contact in contacts)
						names.Add(contact.AV + " " + contact.HV);
					names.Sort();
					Assert.Equal(new[] { "Ann Smith", "Bob Jones" }, names.ToArray());
					RRP found = contacts.WV("555-0101");
					Assert.NotNull(found);
					Assert.Equal("Ann", found.AV);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		// A backup folder lists its backup devices (*.sbdevice) and nothing else; a missing folder
		// lists none.
		[Fact]
		public void A_backup_folder_lists_its_backup_devices()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				File.WriteAllText(Path.Combine(folder, "phone.sbdevice"), "");
				File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
				WXP[] backups = YRL.I(folder);
				Assert.Single(backups);
				Assert.Equal("phone.sbdevice", backups[0].I);
				Assert.Equal(Path.Combine(folder, "phone.sbdevice"), backups[0].Z);
				Assert.Empty(YRL.I(Path.Combine(folder, "missing")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
