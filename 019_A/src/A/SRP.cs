/*
 * Declares a generic collection of RRP records. Z takes either nothing or three strings, UQ takes
 * an int, and WV takes a string. WRP.EJ exposes the collection.
 */
using System.Collections.Generic;
namespace A {
    public interface SRP : ICollection<RRP>, DRN, CIN, HIN, FIN {
        RRP Z();
        RRP Z(string I, string Z, string DL);
        void RemoveAt(int index);
        RRP UQ(int I);
        RRP WV(string I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        RRP this[int I] { get; }
    }
}
