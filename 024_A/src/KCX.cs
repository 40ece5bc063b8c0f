namespace A
{
    /// <summary>
    /// A directory that knows the drive it lies on (YCX.LW); no caller reads it through this type.
    /// </summary>
    public interface KCX
    {
    }
}
