using System.IO;

namespace A
{
    /// <summary>
    /// A readable source: HL opens its content for reading; I is its type name.
    /// </summary>
    public interface KDN : YUX, EUX, KUX
    {
        string I { get; }
        Stream HL(FileOptions options);
    }
}
