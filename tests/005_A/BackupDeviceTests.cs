using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using A;
using ZALRELIN.Device;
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

		// Saves one item alone, as its list's caller does, and gives what its item handler reported.
		static SyncItemCompletedEventArgs Save(WRN item)
		{
			SyncItemCompletedEventArgs reported = null;
			using (var done = new ManualResetEvent(false))
			{
				item.LL((sender, e) => { reported = e; done.Set(); }, null);
				Assert.True(done.WaitOne(10000));
			}
			return reported;
		}

		// A call added to a new backup's call log and saved alone, through 005's item base QAL:
		// the item task reports the addition with the call, and the call is accepted.
		[Fact]
		public void A_call_saved_alone_reports_its_addition_and_is_accepted()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_.bak");
			try
			{
				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.Z))
				{
					FIP call = ((NML)device.KL).TB.Z("555-0101", DateTime.Now, TimeSpan.FromSeconds(30), CIP.CalllogIn);
					SyncItemCompletedEventArgs reported = Save(call);
					Assert.Equal(PRN.Success, reported.Result);
					Assert.Equal(SRN.Add, reported.Action);
					Assert.Same(call, reported.syncObject);
					Assert.Equal(RKQ.Unchanged, call.WY);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		// A contact and a group added to a new backup and each saved alone are reported added and
		// accepted, as the backup's other items are.
		[Fact]
		public void A_contact_and_a_group_saved_alone_are_reported_added_and_accepted()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_.bak");
			try
			{
				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.Z))
				{
					RRP contact = ((AML)device.BW).EJ.Z("Ann", null, "Smith");
					FRP group = ((AML)device.BW).BO.Z("Friends");
					foreach (IKQ item in new IKQ[] { contact, group })
					{
						SyncItemCompletedEventArgs reported = Save((WRN)item);
						Assert.Equal(SRN.Add, reported.Action);
						Assert.Same(item, reported.syncObject);
						Assert.Equal(RKQ.Unchanged, item.WY);
					}
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		// A call added after the call log was loaded from the backup gets a new id, not the id of
		// a loaded call, and lookup by the loaded id still finds the loaded call.
		[Fact]
		public void A_call_added_after_a_load_gets_an_id_of_its_own()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_.bak");
			try
			{
				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.Z))
				{
					KIP calls = ((NML)device.KL).TB;
					calls.Z("555-0101", DateTime.Now, TimeSpan.FromSeconds(30), CIP.CalllogIn);
					Assert.True(((FIN)calls).LL(null, null).VB());
				}
				using (CRL device = (CRL)YRL.I(path, string.Empty, JML.DL))
				{
					KIP calls = ((NML)device.KL).TB;
					Assert.True(((HIN)calls).I(null, null).VB());
					FIP loaded = calls[0];
					FIP added = calls.Z("555-0102", DateTime.Now, TimeSpan.FromSeconds(10), CIP.CalllogOut);
					Assert.NotEqual(loaded.NL, added.NL);
					Assert.Same(loaded, calls.UQ(loaded.NL));
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		// A store on 005's sync base HAL whose load counts its runs.
		sealed class CountingStore : HAL
		{
			internal int loads;
			protected override bool VZ(YMN task, object state) { loads++; return true; }
			protected override bool SA(YMN task, object state) { return true; }
			protected override bool PA(YMN task, object state) { return true; }
		}

		// A forced sync of a backup store reloads it and reports its completion.
		[Fact]
		public void A_forced_sync_reloads_the_store_and_reports_completion()
		{
			var store = new CountingStore();
			using (var done = new ManualResetEvent(false))
			{
				store.XW(SJP.Forced, (sender, e) => done.Set(), null);
				Assert.True(done.WaitOne(5000));
			}
			Assert.Equal(1, store.loads);
		}
	}
}
