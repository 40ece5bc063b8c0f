/*
 * Declares one read-write int NL; XJP declares a read-only int with the same name.
 */
namespace A
{
    public interface NJP {
        int NL {
            get; set;
        }
    }
}
