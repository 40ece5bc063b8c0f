/*
 * Copies into a GDN: the job opens the file's stream when it runs, stores it in the inherited Z
 * for the base loop, and disposes it afterwards.
 */
using System.IO;

namespace A
{
	public class VDN : BDN
	{
		private GDN destinationFile;

		public VDN(Stream source, GDN destination, int bufferSize, ZALRELIN.Device.SyncCompletedHandler completed, object state)
			: base(source, null, bufferSize, completed, state)
		{
			destinationFile = destination;
		}

		protected override bool I(object state)
		{
			Stream output = Z = destinationFile.ZL(FileOptions.SequentialScan);
			try
			{
				return base.I(state);
			}
			finally
			{
				output?.Dispose();
			}
		}
	}
}
