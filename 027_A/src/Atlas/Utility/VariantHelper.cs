using A;

namespace Atlas.Utility {
/// <summary>
/// Traces the value conversion problems of the date helpers through the program's logger
/// (JKN/DebugTrace), at the warning level.
/// </summary>
public static class VariantHelper {
	public static void Trace( string message, Logger.Level level ) {
		JKN.I( message, MKN.Warning );
	}
}
}
