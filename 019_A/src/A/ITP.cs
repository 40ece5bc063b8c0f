namespace A {
    public interface ITP {
        int Z { get; }
        long I { get; }
        bool WL { get; }
    }
}
