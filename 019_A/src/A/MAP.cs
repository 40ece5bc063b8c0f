/*
 * Declares a non-generic collection of RAP items. Z takes a string and an HNP category, UQ takes a
 * string, and RG returns a single RAP. XAP.HZ exposes the collection.
 */
using System.Collections;
using ZALRELIN.Device;
namespace A
{
    public interface MAP : ICollection {
        RAP Z(string I, HNP Z);
        RAP UQ(string I);
        RAP RG {
            get;
        }
        void Clear();
        bool UI(RAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        RAP this[int I] { get; }
    }
}
