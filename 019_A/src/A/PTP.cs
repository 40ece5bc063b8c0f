namespace A
{
    public enum PTP {
        I = 0,
        Z = 1
    }
}
