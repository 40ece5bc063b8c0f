/*
 * Declares three read-only PAP collections (LX, WX and QX); SNP extends this interface.
 */
namespace A
{
    public interface VNP {
        PAP LX {
            get;
        }
        PAP WX {
            get;
        }
        PAP QX {
            get;
        }
    }
}
