namespace DradaVexPdf
{
	/// <summary>
    /// Used to add a new cookie to a WebPage
	/// </summary>
	public class HttpRequestCookie 
	{
		private string m_name;
		private string m_value;

		/// <summary>
        /// Creates an empty HttpRequestCookie object
		/// </summary>
		public HttpRequestCookie()
		{
			// Both members start as empty strings, so a default cookie never has a null name or
			// value.
			m_name = string.Empty;
			m_value = string.Empty;
		}

        /// <summary>
        /// Creates a new HttpRequestCookie object
        /// </summary>
        /// <param name="cookieName">Name of the http cookie</param>
        /// <param name="cookieValue">Value of the http cookie</param>
        public HttpRequestCookie(string cookieName, string cookieValue)
		{
			// Arguments are stored unchecked, so null passed here stays null.
			m_name = cookieName;
			m_value = cookieValue;
		}

		/// <summary>
        /// Gets or sets the name of the cookie
		/// </summary>
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
        /// Gets or sets the value of the cookie
		/// </summary>
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
       
    }
}
