/*
 * Holds one call log row's values as public fields, with no behavior of its own.
 */
namespace Syromex.IOSDatabase.Calllogs
{
	internal class CallLogDBItem
	{
		public CallLogDBItem()
		{
		}

		public int id;

		public string address;

		public int flags;

		public long duration;

		public long date;

		public bool answered;

		public int originated;

		public int opt;

		public bool read;
	}
}
