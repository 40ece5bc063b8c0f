using PELVEVIK;
namespace A {
    /// <summary>
    /// Direct cast to iPodCategory; a non-null object of another type throws.
    /// </summary>
    internal sealed class QSO {
        internal static iPodCategory I(object I)
        {
            return (iPodCategory)I;
        }
    }
}
