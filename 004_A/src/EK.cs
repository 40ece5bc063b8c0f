namespace A
{
    /// <summary>
    /// The current event of a binary XML document: its kind (1 element begins, 2 element ends,
    /// 3 text), line, namespace and name (string indices), attributes and text.
    /// </summary>
    public class EK
    {
        public const int StartElement = 1;
        public const int EndElement = 2;
        public const int Text = 3;

        public int Kind;
        public int Line;
        public int Namespace = -1;
        public int Name = -1;
        public CK[] Attributes;
        public int TextIndex = -1;
    }
}
