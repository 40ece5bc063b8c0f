/*
 * Declares a non-generic collection of NAP media items. One Z overload takes only a string; the
 * other adds a MediaType and two DateTimes. RAP.IG exposes the collection.
 */
using System.Collections;
using ZALRELIN.Device;
namespace A {
    public interface JAP : ICollection {
        NAP Z(string I);
        NAP Z(string I, MediaType Z, System.DateTime DL, System.DateTime LL);
        NAP UQ(object I);
        void Clear();
        bool UI(NAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        NAP this[int I] { get; }
    }
}
