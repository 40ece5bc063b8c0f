/*
 * Declares a non-generic collection of AJP entries. The two Z overloads take an object and
 * strings, and one of them also takes a TJP kind. UQ takes an object, CI and UI take an AJP and
 * return bool, and PNP.LR exposes the collection.
 */
using System.Collections;
using System.Collections.Generic;
namespace A {
    public interface HJP : ICollection, DRN, IEnumerable, CIN, HIN, FIN {
        AJP Z(object I, string Z);
        AJP Z(object I, TJP Z, string DL);
        AJP UQ(object I);
        bool CI(AJP I);
        void Clear();
        bool UI(AJP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        AJP this[int I] { get; }
    }
}
