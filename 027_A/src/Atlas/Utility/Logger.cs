namespace Atlas.Utility {
/// <summary>
/// The levels DateTimeHelper's conversion warnings are traced at (through VariantHelper).
/// </summary>
public static class Logger {
	public enum Level {
		Warn,
	}
}
}
