/*
 * Allocates an SQLiteParameter array of size I, with every slot null.
 */
namespace A {
    internal sealed class HPO {
        internal static global::System.Data.SQLite.SQLiteParameter[] I(int I)
        {
            return new global::System.Data.SQLite.SQLiteParameter[I];
        }
    }
}
