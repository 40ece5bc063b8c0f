namespace A
{
    /// <summary>
    /// What a JJW server object holds in k and hands out through HJW.DL; no caller uses a member
    /// of it.
    /// </summary>
    public interface GJW
    {
    }
}
