namespace A
{
    /// <summary>
    /// What a record container (UYO.DL) hands out. No file of this part shows its members and
    /// nothing reads it, so it holds none.
    /// </summary>
    public class DEO
    {
    }
}
