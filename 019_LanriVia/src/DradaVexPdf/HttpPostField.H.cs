namespace DradaVexPdf
{
    /// <summary>
    /// Used to add a new html post field to a WebPage
    /// </summary>
    public class HttpPostField
    {
        private string m_name;
        private string m_value;

        /// <summary>
        /// Creates an empty HttpPostField object
        /// </summary>
        public HttpPostField()
        {
            // The empty constructor sets both members to empty strings, so Name and Value are
            // never null unless a caller assigns null.
            m_name = string.Empty;
            this.Value = string.Empty;
        }

        /// <summary>
        /// Creates a new HttpPostField object
        /// </summary>
        /// <param name="postFieldName">The name of the HTTP post field</param>
        /// <param name="postFieldValue">The value of HTTP post field</param>
        public HttpPostField(string postFieldName, string postFieldValue)
        {
            // No null check is done here, so null name or value are stored as given.
            m_name = postFieldName;
            this.Value = postFieldValue;
        }

        /// <summary>
        /// Gets or sets the name of the html post field
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Html Post field
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
