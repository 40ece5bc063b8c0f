/*
 * Declares a read-only object NL; XJP declares an int with the same name.
 */
using ZALRELIN.Device;
namespace A
{
    public interface RJP {
        object NL {
            get;
        }
    }
}
