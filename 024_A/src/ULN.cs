
namespace A
{
    /// <summary>
    /// The file as a writable target, or null when it is none.
    /// </summary>
    internal static class ULN
    {
        internal static GDN I(object file) { return file as GDN; }
    }
}
