/*
 * Declares a generic collection of FRP items. Z takes either nothing or a string, and UQ takes an
 * int or a string. WRP.BO exposes the collection.
 */
using System.Collections;
using System.Collections.Generic;
namespace A
{
    public interface XRP : ICollection<FRP>, DRN, CIN, HIN, FIN {
        FRP Z();
        FRP Z(string I);
        void RemoveAt(int index);
        FRP UQ(int I);
        FRP UQ(string I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        FRP this[int I] { get; }
    }
}
