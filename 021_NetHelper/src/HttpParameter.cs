using Newtonsoft.Json.Linq;

namespace NetHelper
{
    /// <summary>
    /// Represents a Http parameter that can be sent to the server as the data has specified.
    /// </summary>
    public class HttpParameter : JProperty
    {
        /// <summary>
        /// Gets or sets whether the parameter is sent in the request body instead of the query string.
        /// </summary>
        public bool IsPosted;

        /// <summary>
        /// Initializes a new instance of the HttpParameter class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="value">The value of the parameter.</param>
        public HttpParameter(string name, object value) : this(name, value, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpParameter class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="value">The value of the parameter.</param>
        /// <param name="isPosted">Whether the parameter is sent in the request body.</param>
        public HttpParameter(string name, object value, bool isPosted) : base(name, value)
        {
            // BuildUrl, WriteForm and WriteMultipart all split parameters on this flag: body when
            // true, query string when false.
            this.IsPosted = isPosted;
        }

        /// <summary>
        /// Gets a value indicating whether this is an upload without a file.
        /// </summary>
        public virtual bool IsEmpty
		{
			// Plain parameters are never empty. Only HttpPostedFile overrides this, and
			// AppendParameters skips empty entries from the signed text.
			get { return false;}
		}
    }
}
