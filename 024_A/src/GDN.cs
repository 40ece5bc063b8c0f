using System.IO;

namespace A
{
    /// <summary>
    /// A writable target: ZL creates (or truncates) it for writing, GL opens it with the given access.
    /// </summary>
    public interface GDN : YUX, KUX
    {
        Stream ZL(FileOptions options);
        Stream GL(AKN access, FileOptions options);
    }
}
