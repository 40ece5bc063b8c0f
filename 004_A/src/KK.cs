namespace A
{
    /// <summary>
    /// The resource-id map of a binary XML document: the attribute resource id for each of the
    /// first string indices.
    /// </summary>
    public class KK
    {
        public int[] Ids;

        internal static KK I(KF reader, LF chunk)
        {
            KK map = new KK();
            map.Ids = reader.eu((chunk.Size - chunk.HeaderSize) / 4);
            return map;
        }
    }
}
