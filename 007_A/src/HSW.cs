namespace A
{
    /// <summary>An album as a BlackBerry backup lists it: its id and title (GSW is one).</summary>
    public interface HSW
    {
        int I { get; }
        string Z { get; }
    }
}
