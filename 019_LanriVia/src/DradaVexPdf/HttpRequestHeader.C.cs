namespace DradaVexPdf
{
    /// <summary>
    /// Used to add a new HTTP request header to a WebPage
    /// </summary>
    public class HttpRequestHeader
    {
        private string m_name;
        private string m_value;

        /// <summary>
        /// Creates an empty HttpRequestHeader object
        /// </summary>
        public HttpRequestHeader()
        {
            // A default header has an empty name and value, never null, until a caller sets
            // otherwise.
            m_name = string.Empty;
            this.Value = string.Empty;
        }

        /// <summary>
        /// Creates a new HttpRequestHeader object
        /// </summary>
        /// <param name="headerName">The name of the HTTP request header</param>
        /// <param name="headerValue">The value of HTTP request header</param>
        public HttpRequestHeader(string headerName, string headerValue)
        {
            // Name and value are stored as given with no null or format check.
            m_name = headerName;
            this.Value = headerValue;
        }

        /// <summary>
        /// Gets or sets the name of the html request header
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gets or sets the value of the HTTP request header
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
