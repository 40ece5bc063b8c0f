using System.IO;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// A transfer over a stream to the phone broke off (SyncStream's reads and writes throw it; the
	/// transfer tasks DataTask and FileRetrieveTask catch it and keep its ErrorReason as their error
	/// code). Written from those callers. The reason is the stream's errno-style error
	/// (SyncStream.StreamError), the only error kind the stream has: a guess, as no file names the
	/// reason's type; it is None where the stream gives no reason.
	/// </summary>
	internal class TransferFailedException : IOException
	{
		private readonly SyncStream.StreamError reason;

		public TransferFailedException(string message)
			: base(message)
		{
		}

		public TransferFailedException(string message, SyncStream.StreamError reason)
			: base(message)
		{
			this.reason = reason;
		}

		public SyncStream.StreamError ErrorReason
		{
			get { return reason; }
		}
	}
}
