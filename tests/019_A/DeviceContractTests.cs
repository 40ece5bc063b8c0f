using System.Collections;
using System.Globalization;
using System.Threading;
using A;
using Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;
using Xunit;

namespace Tests
{
	public class DeviceContractTests
	{
		static string FullNameUnder(string culture, PersonName name)
		{
			CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
			try { return name.FullName; }
			finally { Thread.CurrentThread.CurrentUICulture = saved; }
		}

		[Fact]
		public void FullName_orders_parts_by_script_and_culture()
		{
			var western = new PersonName("", "John", "Q", "Smith", "Dr.", "Jr.");
			Assert.Equal("Dr. John Q Smith Jr.", FullNameUnder("en-US", western));
			// A Japanese culture puts the family name first even for Latin parts.
			Assert.Equal("Smith John", FullNameUnder("ja-JP", new PersonName("", "John", "Smith")));
			// Han parts go family name first and without spaces, whatever the culture.
			Assert.Equal("王小明", FullNameUnder("en-US", new PersonName("", "小明", "王")));
			// A stored display name wins over the parts.
			Assert.Equal("Boss", FullNameUnder("en-US", new PersonName("Boss", "John", "Smith")));
		}

		[Fact]
		public void Paged_query_progress_tells_first_and_last_page()
		{
			var first = new OJP(0, 3, 0, 10, new ArrayList());
			Assert.True(first.IsFirstPage);
			Assert.False(first.IsLastPage);
			Assert.True(new OJP(2, 3, 20, 5, new ArrayList()).IsLastPage);
			// A query without pages counts as on its last page.
			Assert.True(new OJP(0, 0, 0, 0, new ArrayList()).IsLastPage);
		}
	}
}
