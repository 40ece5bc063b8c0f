using System;
using A;
using Xunit;

namespace Tests
{
	// The session link's lifecycle events (A.JR), raised by a derived link.
	public class SessionLinkTests
	{
		class Link : JR
		{
			public void Stop() { OnStopped(EventArgs.Empty); }
			public void End() { OnEnded(EventArgs.Empty); }
		}

		[Fact]
		public void Stop_and_end_reach_their_own_subscribers()
		{
			using (var link = new Link())
			{
				string heard = "";
				link.Stopped += (s, e) => heard += "stopped ";
				link.HasEnded += (s, e) => heard += "ended ";
				link.Stop();
				link.End();
				Assert.Equal("stopped ended ", heard);
			}
		}
	}
}
