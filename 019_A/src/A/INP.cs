/*
 * Declares a non-generic collection of IXVONO items. Z takes a string and a library
 * MediaCategoryType, and UQ has both a string and an object overload. CI and UI return bool, and
 * SNP.KS exposes the collection.
 */
using System.Collections;
namespace A {
    public interface INP : ICollection {
        IXVONO Z(string I, ZALRELIN.Device.MediaCategoryType Z);
        IXVONO UQ(string I);
        IXVONO UQ(object I);
        bool CI(IXVONO I);
        void Clear();
        bool UI(IXVONO I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        IXVONO this[int I] { get; }
    }
}
