/*
 * Declares a generic collection of CRP items. Z takes either nothing or a string, and UQ takes a
 * string. WRP.CT exposes the collection.
 */
using System.Collections.Generic;
namespace A {
    public interface NRP : ICollection<CRP>, HIN {
        CRP Z();
        CRP Z(string I);
        void RemoveAt(int index);
        CRP UQ(string I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        CRP this[int I] { get; }
    }
}
