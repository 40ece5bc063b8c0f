namespace A
{
    using System.Net;
    using System.Net.Sockets;
    using System.Text;

    public class UnixEndPoint : EndPoint
    {
        private string path;

        public UnixEndPoint(string path)
        {
            this.path = path;
        }

        public override EndPoint Create(SocketAddress socketAddress)
        {
            return base.Create(socketAddress);
        }

        public override SocketAddress Serialize()
        {
            byte[] bytes = Encoding.Default.GetBytes(this.path);
            SocketAddress address = new SocketAddress(AddressFamily.Unix, 2 + bytes.Length + 1);
            for (int i = 0; i < bytes.Length; i++)
            {
                address[2 + i] = bytes[i];
            }
            address[2 + bytes.Length] = 0;
            return address;
        }

        public override string ToString()
        {
            return this.path;
        }

        public override AddressFamily AddressFamily
        {
            get
            {
                return AddressFamily.Unix;
            }
        }
    }
}
