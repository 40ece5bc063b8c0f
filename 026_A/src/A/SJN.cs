namespace A
{
    /// <summary>
    /// A task running an outside process (OJN).
    /// </summary>
    public interface SJN : XJN
    {
    }
}
