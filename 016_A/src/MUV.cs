namespace A
{
    /// <summary>
    /// The room a device's library takes: its number of items and their size in bytes, as the
    /// library's usage job sums them over the media kinds (NUV.RM).
    /// </summary>
    internal class MUV
    {
        private readonly int count;
        private readonly long size;

        public MUV()
        {
        }

        public MUV(int count, long size)
        {
            this.count = count;
            this.size = size;
        }
    }
}
