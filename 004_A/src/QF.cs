namespace A
{
    /// <summary>
    /// A value that refers to another resource by id.
    /// </summary>
    public class QF : PF
    {
        public QF(int id)
            : base((int)TK.AK.Reference, id)
        {
        }

        public override string ToString()
        {
            return new ResId(this.Data).ToString();
        }
    }
}
