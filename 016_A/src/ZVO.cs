namespace A {
	/// <summary>
	/// Shared static IRemoteMediaInfo reference, the callers' starting value before the engine's
	/// service is created; it is null until something assigns it.
	/// </summary>
	internal sealed class ZVO {
        internal static IRemoteMediaInfo I;
	}
}
