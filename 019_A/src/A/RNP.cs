using System.Collections;
namespace A
{
    public interface RNP : ICollection {
        bool I(MNP I);
        /// <summary>
        /// The indexer is exposed under the name "Z" rather than "DR".
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Z")]
        MNP this[int I] { get; }
    }
}
