using System;
using System.IO;

namespace A
{
    /// <summary>
    /// The unpacker of 017's hidden string table OHO: OHO's static constructor hands it the
    /// table's manifest resource. Neither the resource nor the unpacker is in the repository, and
    /// the table is not decoded here, so it fails plainly, as 016's UBO and 027's WFN do.
    /// </summary>
    internal static class VHO
    {
        internal static byte[] I(int seed, Stream stream)
        {
            throw new NotSupportedException("hidden string table OHO: resource absent");
        }
    }
}
