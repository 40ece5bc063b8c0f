/*
 * Declares a non-generic collection of FAP entries. Z takes an int alone or with a string array
 * and a DateTime, and UQ takes either an int or a string array. UI returns bool.
 */
using System;
using System.Collections;
namespace A {
    public interface KAP : ICollection, DRN, IEnumerable, CIN, HIN, FIN {
        FAP Z(int I);
        FAP Z(int I, string[] Z, DateTime DL);
        FAP UQ(int I);
        FAP UQ(string[] I);
        void Clear();
        bool UI(FAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        FAP this[int I] { get; }
    }
}
