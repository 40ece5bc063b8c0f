/*
 * Holds one MemoryStream shared across the assembly; it is null until code assigns it, and every
 * user sees the same stream.
 */
using System.IO;
namespace A {
    sealed class JHP {
        internal static MemoryStream I;
    }
}
