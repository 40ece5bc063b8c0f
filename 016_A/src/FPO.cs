/*
 * Shared static SQLiteParameter array; it is null until something assigns it.
 */
namespace A {
	internal sealed class FPO {
        internal static global::System.Data.SQLite.SQLiteParameter[] I;
	}
}
