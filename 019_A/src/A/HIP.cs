/*
 * Declares an item with a settable long PB; GIP holds these items, and GIP's Z takes a long.
 */
namespace A
{
    public interface HIP : IKQ, XJP {
        long PB {
            get; set;
        }
    }
}
