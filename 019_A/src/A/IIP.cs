/*
 * Declares a generic collection of XIP items with a parameterless Z, a UQ taking an int, and
 * RemoveAt; SIP.FQ exposes it.
 */
using System.Collections.Generic;
namespace A
{
    public interface IIP : ICollection<XIP>, DRN, CIN, HIN, FIN {
        XIP Z();
        void RemoveAt(int index);
        XIP UQ(int I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        XIP this[int I] { get; }
    }
}
