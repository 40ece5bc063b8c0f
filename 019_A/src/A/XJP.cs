/*
 * Declares one read-only int NL, which many item interfaces here extend.
 */
namespace A
{
    public interface XJP
    {
        int NL {
            get;
        }
    }
}
