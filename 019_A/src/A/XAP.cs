/*
 * Joins PNP and XNP with HZ, an MAP of RAP items, and a read-only int QR.
 */
namespace A
{
    public interface XAP : DRN, PNP, XNP, CIN, HIN, FIN {
        MAP HZ {
            get;
        }
        int QR {
            get;
        }
    }
}
