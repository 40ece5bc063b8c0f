/*
 * A media category made of an id and a name. The name <unknown>, also kept as the constant Z, is
 * stored as null.
 */
using A;
namespace ZALRELIN.Device.Android
{
    internal class WI : SAP, IJP
    {
        private int id; private string name;
        public const string Z = "<unknown>";

        public WI(int id, string name)
        {
            this.id = id;
            if (name != "<unknown>")
            {
                this.name = name;
            }
        }

        public long NL
        {
            get { return id; }
        }

        public string DW
        {
            get { return name; }
        }
    }
}
