namespace DORLAVIO.Tar
{
    using System;
    using System.Runtime.Serialization;
    using ICSharpCode.SharpZipLib.Tar;

    /// <summary>
    /// Thrown when a tar header cannot be parsed.
    /// </summary>
    [Serializable]
    public class InvalidHeaderException :
        TarException
    {
        public InvalidHeaderException()
        {
        }

        public InvalidHeaderException(string message) :
            base(message)
        {
        }

        public InvalidHeaderException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, so the exception can cross serialization boundaries.
        /// </summary>
        protected InvalidHeaderException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
