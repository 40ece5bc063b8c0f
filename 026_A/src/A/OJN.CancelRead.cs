using System;
using System.IO;

namespace A
{
	/// <summary>
	/// The read cancelling that OJN.cs calls: EV stops a read blocked on the process's standard
	/// output pipe, KV one blocked on its standard error pipe, through the CancelIoEx/CancelIo
	/// imports declared in OJN.cs (CancelIo where CancelIoEx is missing).
	/// </summary>
	public partial class OJN
	{
		new void EV()
		{
			CancelPipeRead(process.StandardOutput);
		}
		new void KV()
		{
			CancelPipeRead(process.StandardError);
		}
		static void CancelPipeRead(StreamReader reader)
		{
			FileStream stream = reader.BaseStream as FileStream;
			if (stream == null)
				return;
			try
			{
				CancelIoEx(stream.SafeFileHandle, IntPtr.Zero);
			}
			catch (EntryPointNotFoundException)
			{
				CancelIo(stream.SafeFileHandle);
			}
		}
	}
}
