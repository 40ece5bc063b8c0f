namespace A
{
    /// <summary>
    /// Marks a connection that can be connected and disconnected (002's readable name: IConnectable). No caller reaches a member through it; the connection
    /// bases implement it.
    /// </summary>
    public interface MUQ
    {
    }
}
