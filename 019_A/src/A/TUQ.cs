namespace A
{
    /// <summary>
    /// Marks a connection whose device can be removed (002's readable name: IRemovableConnection). No caller reaches a member through it; the connection
    /// bases implement it.
    /// </summary>
    public interface TUQ
    {
    }
}
