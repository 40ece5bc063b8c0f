using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using A;
using Xunit;

namespace Tests
{
	/// <summary>
	/// 028_A, the Windows Phone connection, against the phone's stand-in (stubs/WinPhone/phone_server.py)
	/// on this machine's loopback address, serving the data files in tests/028_A/phone.
	/// </summary>
	public class WinPhoneTests : IDisposable
	{
		const string Host = "127.0.0.1";
		readonly Process phone;

		public WinPhoneTests()
		{
			string here = Path.GetDirectoryName(typeof(WinPhoneTests).Assembly.Location);
			string root = Path.GetFullPath(Path.Combine(here, "../../../.."));
			phone = Process.Start(new ProcessStartInfo("python3",
				$"\"{Path.Combine(root, "stubs/WinPhone/phone_server.py")}\" \"{Path.Combine(root, "tests/028_A/phone")}\" {Host} 10179")
			{ UseShellExecute = false, RedirectStandardOutput = true });
			phone.StandardOutput.ReadLine();   // "serving ...": it listens
		}

		public void Dispose()
		{
			phone.Kill();
			phone.WaitForExit();
		}

		[Fact]
		public void The_destination_OS_is_read_from_the_phone_at_its_address()
		{
			Assert.Equal("8.10.14219", WinPhoneConnector.GetDestinationOs(Host));
			// No phone there: an empty answer, not an exception.
			Assert.Equal(string.Empty, WinPhoneConnector.GetDestinationOs("127.0.0.2"));
		}

		[Fact]
		public void Files_are_copied_to_and_from_the_phone_through_its_file_session()
		{
			YMP phone = WDI.I();
			string folder = Path.Combine(Path.GetTempPath(), "028-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string local = Path.Combine(folder, "local.txt"), onPhone = Path.Combine(folder, "phone.txt"), back = Path.Combine(folder, "back.txt");
				File.WriteAllText(local, "ring");
				Assert.True(phone.JW.I(onPhone, XDN.BW(File.OpenRead(local), true), null, null).VB());
				Assert.True(phone.JW.Z(onPhone, HDN.BW(back), null, null).VB());
				Assert.Equal("ring", File.ReadAllText(back));
				Assert.Equal(4, phone.JW.JL(onPhone));
				Assert.True(phone.JW.OL(onPhone));
				Assert.False(phone.JW.XL(onPhone));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void A_contact_added_is_found_by_its_number_and_is_a_member_of_the_groups_it_names()
		{
			WRP book = WDI.I().BW;
			RRP ann = book.EJ.Z("Ann", "5550101", "ann@example.org");
			Assert.Same(ann, book.EJ.WV("5550101"));
			Assert.Null(book.EJ.WV("5550102"));
			FRP friends = book.BO.Z("Friends");
			book.BO.Z("Work");
			ann.BO.Z(friends.NL);
			Assert.Equal(new[] { ann }, friends.TP);
			Assert.Empty(book.BO.UQ("Work").TP);
		}

		[Fact]
		public void A_contact_whose_numbers_change_is_marked_modified()
		{
			RRP ann = WDI.I().BW.EJ.Z("Ann", "5550101", "ann@example.org");
			((IKQ)ann).DH();
			Assert.Equal(RKQ.Unchanged, ((IKQ)ann).WY);
			ann.OO.Z("Work", "5550199");
			Assert.Equal(RKQ.Modified, ((IKQ)ann).WY);
		}

		[Fact]
		public void A_contact_saved_on_its_own_tells_its_handler_the_outcome()
		{
			RRP ann = WDI.I().BW.EJ.Z("Ann", "5550101", "ann@example.org");
			ZALRELIN.Device.SyncItemCompletedEventArgs heard = null;
			((WRN)ann).LL((sender, e) => heard = e, null);
			Assert.Equal(PRN.Failed, heard?.Result);
		}

		[Fact]
		public void A_label_added_is_kept_when_the_labels_are_saved()
		{
			BRP labels = WDI.I().BW.UT;
			VRP pet = labels.Z(23, "Pet", "Pet", PRP.Number, ORP.User);
			Assert.True(((FIN)labels).LL(null, null).VB());
			Assert.Contains(pet, (System.Collections.Generic.IEnumerable<VRP>)labels);
		}

		[Fact]
		public void The_contact_labels_are_the_fixed_table_known_by_id_and_kind()
		{
			BRP labels = WDI.I().BW.UT;
			Assert.Equal(1, labels[0].NL);
			Assert.Equal("Home", labels[0].IB);
			Assert.Equal(PRP.Number, labels[0].LS);
			Assert.Equal(ORP.Preset, labels[0].YP);
		}

		[Fact]
		public void A_call_added_to_the_log_keeps_its_local_time_and_duration_and_is_found_by_id()
		{
			KIP log = WDI.I().KL.TB;
			DateTime when = new DateTime(2026, 3, 1, 9, 30, 0, DateTimeKind.Local);
			FIP call = log.Z("5550101", when, TimeSpan.FromSeconds(90), CIP.CalllogOut);
			Assert.Equal(when, call.WJ);
			Assert.Equal(TimeSpan.FromSeconds(90), call.FN);
			Assert.Same(call, log.UQ(((NJP)call).NL));
			Assert.Null(log.UQ(((NJP)call).NL + 1));
		}
	}
}
