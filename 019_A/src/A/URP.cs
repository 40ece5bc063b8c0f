namespace A
{
    public enum URP {
        Unknown = 0,
        Local = 1,
        Cloud = 2,
        SIM = 3
    }
}
