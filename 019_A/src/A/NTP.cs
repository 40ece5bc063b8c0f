/*
 * Declares twelve read-only ITP values, EJ through FJ, on top of HIN; each supplies an int, a long
 * and a bool.
 */
namespace A {
    public interface NTP : HIN {
        ITP EJ { get; }
        ITP KJ { get; }
        ITP CJ { get; }
        ITP UJ { get; }
        ITP HI { get; }
        ITP KS { get; }
        ITP DX { get; }
        ITP DA { get; }
        ITP LA { get; }
        ITP KQ { get; }
        ITP WA { get; }
        ITP FJ { get; }
    }
}
