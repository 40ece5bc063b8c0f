/*
 * Declares a non-generic collection of WTP items. Z takes three strings and a library MediaType,
 * UQ takes an object, and UI returns bool.
 */
using System.Collections;
namespace A {
    public interface QTP : ICollection, DRN, IEnumerable, CIN, HIN, FIN {
        WTP Z(string I, string Z, string DL, ZALRELIN.Device.MediaType LL);
        WTP UQ(object I);
        void Clear();
        bool UI(WTP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        WTP this[int I] { get; }
    }
}
