/*
 * Message folder state whose None is 0, so default(VTP) is None.
 */
namespace A
{
    public enum VTP {
        None = 0,
        InBox = 1,
        Sent = 2,
        Draft = 3,
        Pending = 4,
        Fail = 5,
        Sending = 6
    }
}
