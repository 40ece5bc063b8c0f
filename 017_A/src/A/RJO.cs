using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A phone's message database as DAO reads it: whether the file is there (I), the number of
    /// messages (Z), the messages (LL), a message's attachments saved into a folder (WL), and
    /// QL, which DAO leaves empty.
    /// </summary>
    internal interface RJO
    {
        bool I { get; }
        int Z();
        IList<XLV> LL();
        IList<SLV> WL(PJO message, string folder);
        IList<string> QL();
    }
}
