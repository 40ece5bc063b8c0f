using System.IO;
using A;

namespace NetHelper
{
    /// <summary>
    /// Represents a Http POST file parameter that can be sent to the server as the file has specified.
    /// </summary>
    public class HttpPostedFile : HttpParameter
    {
        /// <summary>
        /// The file to upload.
        /// </summary>
        public KDN File;

        /// <summary>
        /// Gets a value indicating whether no file is attached.
        /// </summary>
        public override bool IsEmpty
        {
			// Empty means no file; BuildUrl and WriteMultipart skip such parameters.
			get { return this.File == null; }
		}

        /// <summary>
        /// Initializes a new instance of the HttpPostedFile class with the String file path.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="filePath">The local path of the file.</param>
        public HttpPostedFile( string name, string filePath )
            : this( name
            , ( KDN )( new XDN( filePath ) ) )
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpPostedFile class with the PostedFile object
        /// </summary>
        /// <param name="name"></param>
        /// <param name="file"></param>
        public HttpPostedFile( string name, KDN file )
            : base( name, null )
        {
            // Files always go in the body. The JSON value is null, so AppendParameters leaves file
            // parameters out of the signature.
            this.IsPosted=true;
            this.File=( file );
        }

        /// <summary>
        /// Writes the file content to the request stream.
        /// </summary>
        public bool Write( YMN request, Stream stream )
        {
            return request.NB(
                IDN.I(
                this.File,
                stream )
                );
        }

        /// <summary>
        /// Gets the local path of the file.
        /// </summary>
        /// <returns></returns>
        public string FilePath => IDN.I( this.File );
    }
}
