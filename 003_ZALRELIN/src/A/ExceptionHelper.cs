using System;

namespace A
{
	/// <summary>How much an exception that is only traced matters.</summary>
	internal enum ExceptionLevel
	{
		Debug,
		Error
	}

	/// <summary>Traces an exception that is caught and not passed on (QualifiedTcpClient's failed connect).</summary>
	internal static class ExceptionHelper
	{
		public static void Trace(ExceptionLevel level, string message, Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1} {2}", level, message, ex.Message));
		}
	}
}
