/*
 * Declares a generic collection of HIP items that adds a Z taking a long, a UQ taking an int, and
 * removal by index.
 */
using System.Collections.Generic;
namespace A
{
    public interface GIP : ICollection<HIP> {
        HIP Z(long I);
        void RemoveAt(int index);
        HIP UQ(int I);
        /// <summary>
        /// IndexerName makes the indexer appear as DR instead of Item to languages that call it as
        /// a property.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("DR")]
        HIP this[int I] { get; }
    }
}
