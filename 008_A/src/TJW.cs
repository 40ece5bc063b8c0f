namespace A
{
    /// <summary>A COM server object that names its kind (JJW gives ZJW.DL).</summary>
    public interface TJW
    {
        ZJW Z { get; }
    }
}
