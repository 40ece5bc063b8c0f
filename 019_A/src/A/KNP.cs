/*
 * Declares a non-generic collection of FNP items. Z takes a string and a QNP storage kind, and HQ
 * returns XJN given a SyncCompletedHandler and an object.
 */
namespace A
{
    public interface KNP : System.Collections.ICollection, SKQ {
        XJN HQ(ZALRELIN.Device.SyncCompletedHandler I, object Z);
        FNP Z(string I, QNP Z);
        bool UI(FNP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        FNP this[int I] { get; }
    }
}
