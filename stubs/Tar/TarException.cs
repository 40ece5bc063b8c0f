// Stands in for the tar exception of the renamed tar library (DORLAVIO.Tar) that 006's
// InvalidHeaderException derives from; it hands on to SharpZipLib's TarException.
namespace DORLAVIO.Tar
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class TarException : ICSharpCode.SharpZipLib.Tar.TarException
    {
        public TarException()
        {
        }

        public TarException(string message)
            : base(message)
        {
        }

        public TarException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TarException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
