/*
 * Declares an empty internal class CDO whose constructor takes no arguments and does nothing.
 */
using System.IO.Ports;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace A
{
    internal class CDO
    {
        public CDO()
        {

        }
    }
}
