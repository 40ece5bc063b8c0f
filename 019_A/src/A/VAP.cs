/*
 * Declares a non-generic collection of OAP items. Z takes a string, optionally with a library
 * MediaCategoryType, and UQ takes a string or an object. CI and UI return bool.
 */
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;
namespace A
{
    public interface VAP : ICollection
    {
        OAP Z(string I);
        OAP Z(string I, MediaCategoryType Z);
        OAP UQ(string I);
        OAP UQ(object I);
        bool CI(OAP I);
        void Clear();
        bool UI(OAP I);
        void RemoveAt(int index);
        [System.Runtime.CompilerServices.IndexerName("DR")]
        OAP this[int I] { get; }
    }
}
