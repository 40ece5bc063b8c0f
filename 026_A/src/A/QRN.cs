namespace A
{
    /// <summary>
    /// Marks the device items (005's backup records, 003's items) that belong to this family; no
    /// file calls a member through it.
    /// </summary>
    public interface QRN
    {
    }
}
