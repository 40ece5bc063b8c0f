using System.Collections;
namespace A
{
    public interface TNP : ICollection {
        bool I {
            get;
        }
        bool Z {
            get;
        }
        /// <summary>
        /// The indexer is exposed under the name "DL".
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("DL")]
        object this[int I] { get; }
        void LL();
        bool WL(object I);
        int QL(object I);
        void BL(object I);
        void VL(int I);
    }
}
