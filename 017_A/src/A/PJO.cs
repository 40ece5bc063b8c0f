namespace A
{
    /// <summary>
    /// A message whose attachments DAO reads: its row id in the message table (NL) and its kind
    /// (LJ), which DAO sets to MMS when the message has pieces.
    /// </summary>
    internal class PJO
    {
        public int NL;

        public LTP LJ;
    }
}
