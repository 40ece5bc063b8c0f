namespace A
{
    /// <summary>A COM server object that hands out its GJW (JJW's field k).</summary>
    public interface HJW
    {
        GJW DL { get; }
    }
}
