/*
 * Declares a non-generic collection of SAP items. Unlike the sibling collections, UI returns void
 * here, and UQ takes a string. VNP exposes three of these collections.
 */
using System.Collections;
namespace A {
    public interface PAP : ICollection {
        bool CI(SAP I);
        void Clear();
        void UI(SAP I);
        void RemoveAt(int index);
        SAP UQ(string I);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        SAP this[int I] { get; }
    }
}
