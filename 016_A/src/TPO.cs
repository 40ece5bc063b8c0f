namespace A {
	/// <summary>
	/// Shared static SQLiteHelper reference; it is null until something assigns it.
	/// </summary>
	internal sealed class TPO {
        internal static SQLiteHelper I;
	}
}
