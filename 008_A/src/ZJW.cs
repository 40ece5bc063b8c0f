namespace A
{
    /// <summary>The kind a JJW server object reports through TJW.Z (JJW gives DL).</summary>
    public enum ZJW
    {
        I,
        Z,
        DL
    }
}
