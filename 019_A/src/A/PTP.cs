namespace A
{
    public enum PTP {
        I = 0,
        Z = 1,
        // 003's direction of a message received from the phone (new value).
        Input = 2
    }
}
