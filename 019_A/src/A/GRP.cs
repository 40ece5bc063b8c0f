/*
 * Specializes MRP to PMP items and adds a Z taking a string; RRP exposes two of these lists.
 */
namespace A
{
    public interface GRP : MRP<PMP> {
        PMP Z(string I);
    }
}
