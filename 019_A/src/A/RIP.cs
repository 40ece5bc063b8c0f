/*
 * Declares a generic collection of JIP records with a parameterless Z and a UQ taking an int;
 * SIP.KQ exposes it.
 */
using System.Collections.Generic;
using ZALRELIN.Device;
namespace A {
    public interface RIP : ICollection<JIP>, DRN, CIN, HIN, FIN {
        JIP Z();
        void RemoveAt(int index);
        JIP UQ(int I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        JIP this[int I] { get; }
    }
}
