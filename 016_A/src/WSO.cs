using PELVEVIK;
namespace A {
    /// <summary>
    /// Direct cast to iPodTrack; a non-null object of another type throws.
    /// </summary>
    internal sealed class WSO {
        internal static iPodTrack I(object I)
        {
            return (iPodTrack)I;
        }
    }
}
