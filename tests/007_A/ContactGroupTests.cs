using System;
using System.IO;
using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
	public class ContactGroupTests
	{
		// A group added to a BlackBerry backup's contacts and saved alone reports failure, as the
		// backup's contacts do (007's item base HNW): nothing writes a backup back.
		[Fact]
		public void A_group_saved_alone_reports_failure_as_the_contacts_do()
		{
			LXW contacts = new CPW(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ipd")).BW;
			PRN? reported = null;
			((WRN)contacts.BO.Z("Friends")).LL((sender, e) => reported = e.Result, null);
			Assert.Equal(PRN.Failed, reported);
		}
	}
}
