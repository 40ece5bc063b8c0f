/*
 * Message kind with Unknown at -1, so default(LTP) is SMS (0), not Unknown; UAP.LJ uses this enum.
 */
namespace A
{
    public enum LTP {
        SMS = 0,
        MMS = 1,
        iMessage = 2,
        Unknown = -1
    }
}
