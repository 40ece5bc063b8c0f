namespace A
{
    /// <summary>
    /// Marks a connection whose device can be rebooted (002's readable name: IRebootableConnection). No caller reaches a member through it; the connection
    /// bases implement it.
    /// </summary>
    public interface AUQ
    {
    }
}
