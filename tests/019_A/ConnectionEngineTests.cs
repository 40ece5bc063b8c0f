using System;
using System.Collections.Generic;
using A;
using Xunit;

namespace Tests
{
	public class ConnectionEngineTests
	{
		// A file-backed connection, as 005's and 028's backup connections derive from HDB.
		class FileConnection : HDB
		{
			public bool OpenResult = true;
			public int Closes;
			public LDB? Rebooted;

			public FileConnection() : base(new WOB("id", "serial", "", "", "", "", HOB.I, "", "", false), GUQ.MD) { }

			protected override bool QL(GJN task, KUQ mode, SDB options) { return OpenResult; }
			protected override bool BL(GJN task, object state) { Closes++; return true; }
			protected override bool VL(GJN task, LDB mode) { Rebooted = mode; return true; }
		}

		[Fact]
		public void Status_change_raises_GQ_once_with_the_new_status()
		{
			var connection = new FileConnection();
			var seen = new List<YUQ>();
			connection.GQ += (sender, e) => { Assert.Same(connection, sender); seen.Add(e.I); };
			connection.SQ = YUQ.Connected;
			connection.SQ = YUQ.uhn;      // the same status under 014's name: no event
			connection.SQ = YUQ.DONE;
			Assert.Equal(new[] { YUQ.Connected, YUQ.DONE }, seen.ToArray());
		}

		[Fact]
		public void FL_opens_through_the_engine_and_SW_closes_announcing_each_change()
		{
			var connection = new FileConnection();
			int changes = 0;
			connection.FQ += (s, e) => changes++;
			Assert.True(connection.FL(FUQ.LL, IntPtr.Zero, SDB.I, null, null).VB(10000));
			Assert.True(connection.VQ);
			Assert.Equal(1, changes);
			Assert.True(connection.FL(FUQ.LL, IntPtr.Zero, SDB.I, null, null).VB(10000));
			Assert.Equal(1, changes);     // already open: not opened again
			connection.SW();
			Assert.False(connection.VQ);
			Assert.Equal(1, connection.Closes);
			Assert.Equal(2, changes);
			connection.SW();              // closed already: nothing to do
			Assert.Equal(1, connection.Closes);

			var refused = new FileConnection { OpenResult = false };
			refused.FQ += (s, e) => changes++;
			Assert.False(refused.FL(FUQ.LL, IntPtr.Zero, SDB.I, null, null).VB(10000));
			Assert.False(refused.VQ);
			Assert.Equal(2, changes);
		}

		[Fact]
		public void Held_status_changes_are_reported_once_on_release()
		{
			var connection = new FileConnection();
			var seen = new List<YUQ>();
			connection.GQ += (s, e) => seen.Add(e.I);
			LUQ own = connection;
			own.XW(JUQ.all);
			own.SQ = YUQ.THN;
			own.SQ = YUQ.Connected;
			Assert.Empty(seen);
			Assert.True(own.NW(true));
			Assert.Equal(new[] { YUQ.Connected }, seen.ToArray());
			Assert.False(own.NW(true));   // nothing held any more
		}

		[Fact]
		public void Reboot_runs_the_engine_with_its_mode_and_GW_allows_a_target_without_an_open_connection()
		{
			var connection = new FileConnection();
			Assert.True(connection.GW(LDB.Recovery));   // as 002 and 014 ask it for a device they do not open
			Assert.True(connection.QW(LDB.Recovery, null, null).VB(10000));
			Assert.Equal(LDB.Recovery, connection.Rebooted);
		}
	}
}
