namespace A
{
    /// <summary>
    /// How DownloadTask treats an existing local file: I keeps an up-to-date file (and shows it),
    /// Z keeps an up-to-date file, LL downloads to a new numbered name.
    /// </summary>
    public enum BJN : int
    {
        I = 0,
        Z = 1,
        LL = 2
    }
}
