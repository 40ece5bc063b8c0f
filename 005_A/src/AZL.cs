namespace A
{
    /// <summary>
    /// A count and size of the backup file's items, as the list that reads them sets them (the
    /// message threads: messages and attachment bytes); WL tells that they are not known yet.
    /// </summary>
    internal class AZL : ITP
    {
        public int Z { get; set; }

        public long I { get; set; }

        public bool WL { get; set; }

        public AZL()
        {
            WL = true;
        }
    }
}
