/*
 * Declares a non-generic collection of DAP items whose Z takes a string, optionally with a library
 * MediaCategoryType; LAP.IG exposes it.
 */
using System.Collections;
using ZALRELIN.Device;
namespace A {
    public interface WAP : ICollection {
        DAP Z(string I);
        DAP Z(string I, MediaCategoryType Z);
        void Clear();
        bool UI(DAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        DAP this[int I] { get; }
    }
}
