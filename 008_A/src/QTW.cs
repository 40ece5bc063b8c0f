using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// A COM stream (STW, ZAW) that can also be sought with a managed origin; NL gives the new
    /// position. SAW reads and writes it through IStream.
    /// </summary>
    public interface QTW : IStream
    {
        long NL(long offset, SeekOrigin origin);
    }
}
