/*
 * Declares an entry with a settable Order, a settable UXP Media, a settable ANP Folder, and the
 * read-only objects BZ and EX.
 */
namespace A {
    public interface GJP : RJP, IKQ, WRN {
        object BZ { get; }
        object EX { get; }
        int Order {
            get; set;
        }
        UXP Media {
            get; set;
        }
        ANP Folder {
            get; set;
        }
    }
}
