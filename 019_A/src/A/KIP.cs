/*
 * Declares a generic collection of FIP items whose Z takes a string, DateTime, TimeSpan and CIP;
 * UQ and the DR indexer take an int.
 */
using System;
using System.Collections.Generic;
namespace A {
    public interface KIP : ICollection<FIP>, DRN, CIN, HIN, FIN {
        FIP Z(string I, DateTime Z, TimeSpan DL, CIP LL);
        void RemoveAt(int index);
        FIP UQ(int I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        FIP this[int I] { get; }
    }
}
