namespace A
{
    /// <summary>
    /// Section attributes added to the page protection of a file mapping. I: none (committed).
    /// </summary>
    public enum PUX
    {
        I = 0,
    }
}
