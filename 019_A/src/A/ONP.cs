/*
 * Declares one read-only YJP, DX; SNP extends this interface.
 */
namespace A
{
    public interface ONP {
        YJP DX {
            get;
        }
    }
}
