namespace DradaVexPdf
{
    /// <summary>
    /// Represents a HTTP POST form field name and value pair
    /// </summary>
    public class HttpPostField
    {
        private string _name;
        private string _value;

        /// <summary>
        /// Constructs an empty instance
        /// </summary>
        public HttpPostField()
        {
            // Both fields start as empty strings rather than null, so reading Name or Value on a
            // default instance never returns null.
            this._name = string.Empty;
	        this._value = string.Empty;
        }
        /// <summary>
        /// Constructs an instance with the specified name and value
        /// </summary>
        /// <param name="postFieldName">The post field name</param>
        /// <param name="postFieldValue">The post field value</param>
        public HttpPostField(string postFieldName, string postFieldValue)
        {
            // The arguments are stored as given with no null check, so null may be passed and
            // later read back as null.
            this._name = postFieldName;
	        this._value = postFieldValue;
        }

        /// <summary>
        /// Gets or sets the post field name
        /// </summary>
        public string Name { get { return _name;} set { _name = value; } }
        /// <summary>
        /// Gets or sets the post field value
        /// </summary>
        public string Value { get { return _value; } set { _value = value; } }
    }
}
