using System.Collections.Generic;
using A;
using DevicesUtilities;
using Xunit;
using ZALRELIN.Device;

namespace Tests
{
	public class SymbianItemTaskTests
	{
		[Fact]
		public void Item_task_reports_its_item_action_when_its_work_is_done()
		{
			List<SRN> seen = new List<SRN>();
			MWN task = new MWN(SRN.Update, new OMN((t, s) => true), null, (s, e) => seen.Add(e.Action), null);
			Assert.Empty(seen);
			Assert.True(task.OB());
			Assert.Equal(new[] { SRN.Update }, seen.ToArray());
		}
	}
}
