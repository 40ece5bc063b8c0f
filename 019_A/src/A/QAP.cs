/*
 * Declares a non-generic collection of LAP items shaped like MAP. Z takes a string and an HNP, UQ
 * takes a string, and RG returns a single LAP. UJP.HZ exposes the collection.
 */
using System.Collections;
namespace A {
    public interface QAP : ICollection {
        LAP Z(string I, HNP Z);
        LAP UQ(string I);
        LAP RG {
            get;
        }
        void Clear();
        bool UI(LAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        LAP this[int I] { get; }
    }
}
