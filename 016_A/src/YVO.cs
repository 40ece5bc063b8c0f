using Syromex.Multimedia.MetaTags;

namespace A {
	/// <summary>
	/// Shared static AbstractMetaFile reference; it is null until something assigns it (the tag
	/// reader's result when a file's tags cannot be read).
	/// </summary>
	internal sealed class YVO {
        internal static AbstractMetaFile I;
	}
}
