namespace A
{
    /// <summary>
    /// Type of the ZAN.I holder; no caller uses a member.
    /// </summary>
    public interface ORN
    {
    }
}
