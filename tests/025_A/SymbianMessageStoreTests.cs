using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using A;
using Xunit;

namespace Tests
{
	/// <summary>
	/// 025_A's message store (QON) against the data-access library's stand-in (stubs/Symbian/daapi.c),
	/// which keeps each phone's stores as files in a folder of its own in the folder SYMBIAN_STORES names.
	/// </summary>
	public class SymbianMessageStoreTests : IDisposable
	{
		const string Serial = "S60";
		readonly string stores = Path.Combine(Path.GetTempPath(), "025-" + Guid.NewGuid().ToString("N"));
		readonly YMP phone = (YMP)new Phone(typeof(YMP)).GetTransparentProxy();

		/// <summary>A phone whose connection's device node has the serial number (VW.DB.PY).</summary>
		class Phone : RealProxy
		{
			public Phone(Type type) : base(type) { }

			public override IMessage Invoke(IMessage message)
			{
				IMethodCallMessage call = (IMethodCallMessage)message;
				Type type = ((MethodInfo)call.MethodBase).ReturnType;
				return new ReturnMessage(type == typeof(string) ? Serial : new Phone(type).GetTransparentProxy(), null, 0, call.LogicalCallContext, call);
			}
		}

		public SymbianMessageStoreTests()
		{
			Directory.CreateDirectory(Path.Combine(stores, Serial));
			Environment.SetEnvironmentVariable("SYMBIAN_STORES", stores);
		}

		public void Dispose()
		{
			Directory.Delete(stores, true);
		}

		void Store(int kind, params string[] lines)
		{
			File.WriteAllLines(Path.Combine(stores, Serial, kind + ".txt"), lines);
		}

		[Fact]
		public void Messages_of_every_folder_are_read_with_their_states()
		{
			// Third nibble 7: a draft; 6: sent.
			Store(4, "folder\t2\t0\tDrafts", "folder\t5\t0\tSent",
				"message\t2\t11\t0x0701\t2024-03-01 09:20:30\t\tSee you at noon",
				"message\t5\t12\t0x0601\t2024-03-02 18:00:00\t\tOn my way");
			using (QON store = new QON(phone, LTP.SMS))
			{
				List<GPN> messages = store.DL(0, 50);
				Assert.Equal(new[] { "See you at noon", "On my way" }, messages.Select(message => message.DJ).ToArray());
				Assert.Equal(new[] { 2, 5 }, messages.Select(message => message.BZ).ToArray());
				Assert.Equal(new[] { VTP.Draft, VTP.Sent }, messages.Select(message => message.QJ).ToArray());
			}
		}

		[Fact]
		public void A_message_written_to_the_store_is_read_back()
		{
			Store(4, "folder\t2\t0\tDrafts");
			GPN draft = new EPN(null, 0, string.Empty).IG.Z(LTP.SMS, string.Empty, "Back at six\r\nor later");
			draft.BZ = 2;
			using (QON store = new QON(phone, LTP.SMS))
			{
				Assert.True(store.LL(draft));
			}
			using (QON store = new QON(phone, LTP.SMS))
			{
				GPN message = Assert.Single(store.DL(0, 50));
				Assert.Equal("Back at six\r\nor later", message.DJ);
				Assert.Equal(2, message.BZ);
				Assert.Equal(VTP.Draft, message.QJ);
				// The record carries the time to the second.
				Assert.Equal(draft.WJ.AddTicks(-draft.WJ.Ticks % TimeSpan.TicksPerSecond), message.WJ);
			}
		}

		[Fact]
		public void An_mms_without_text_is_written_with_its_payload()
		{
			Store(5, "folder\t2\t0\tDrafts");
			GPN mms = new EPN(null, 0, string.Empty).IG.Z(LTP.MMS, string.Empty, string.Empty);
			mms.BZ = 2;
			mms.MMSData = new byte[] { 1, 2, 3 };
			using (QON store = new QON(phone, LTP.MMS))
			{
				Assert.True(store.LL(mms));
			}
			using (QON store = new QON(phone, LTP.MMS))
			{
				Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(store.DL(0, 50)).MMSData);
			}
		}

		[Fact]
		public void A_group_counts_its_items_afresh_on_each_reload()
		{
			Store(4, "folder\t2\t0\tDrafts", "message\t2\t11\t0x0701\t2024-03-01 09:20:30\t\tHi");
			Store(5, "folder\t2\t0\tDrafts");
			// Not the default group, so only the items with no number (id 0's) are loaded.
			EPN group = new EPN(new KPN(phone), 0, string.Empty);
			Assert.True(group.IG.TU(new YMN(), null));
			Assert.True(group.IG.TU(new YMN(), null));
			Assert.Equal(1, group.XJ);
			Assert.Equal(1, group.NJ);
		}

		[Fact]
		public void The_storage_counter_counts_the_mms_afresh_on_each_run()
		{
			// The contact and text stores are counted first.
			Store(1); Store(4);
			Store(5, "folder\t2\t0\tDrafts", "message\t2\t21\t0x0701\t2024-03-01 09:20:30\t\t0102");
			FPN counter = new FPN(phone);
			for (int run = 0; run < 2; run++)
				using (ManualResetEvent done = new ManualResetEvent(false))
				{
					counter.I((sender, e) => done.Set(), null);
					Assert.True(done.WaitOne(10000));
				}
			Assert.Equal(1, counter.FJ.Z);
		}
	}
}
