namespace A {
	/// <summary>
	/// Shared static EKQ reference; it is null until something assigns it.
	/// </summary>
	internal sealed class TPO {
        internal static EKQ I;
	}
}
