/*
 * Packet that asks for a port to be bound, or with another FileAction unbound or bound as bindmms,
 * plus a response carrying a port number back; newStreamMode picks which of two ns values the
 * query goes under.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class BindPortQuery : IQQuery
    {


        public FileAction action;

        public int port;

        public BindPortQuery(int port,bool newStreamMode)
        {
            // True selects IJ.I(7247), the value FileStreamQuery passes; false selects IJ.I(7238),
            // the value FileQuery uses.
            if(newStreamMode)
                this.ns = A.IJ.I(7247);
            else
                this.ns = A.IJ.I(7238);

            this.action = FileAction.bind;
            this.port = port;      

        }

        public BindPortQuery(int port, FileAction action, bool newStreamMode)
        {
            if (newStreamMode)
                this.ns = A.IJ.I(7247);
            else
                this.ns = A.IJ.I(7238);
            this.action = action;
            this.port = port;       
        }

    }

    public class BindPortResponse : IQResponse
    {
        public int port;
    }

}
