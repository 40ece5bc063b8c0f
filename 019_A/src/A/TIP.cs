/*
 * Declares a generic collection of AIP items whose Z takes two strings; JIP.OB exposes it.
 */
using System.Collections.Generic;
namespace A
{
    public interface TIP : ICollection<AIP> {
        AIP Z(string I, string Z);
        void RemoveAt(int index);
        AIP UQ(int I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        AIP this[int I] { get; }
    }
}
