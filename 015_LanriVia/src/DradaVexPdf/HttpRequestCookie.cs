using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Defines a HTTP request cookie
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class HttpRequestCookie
    {
        private string name;
        private string cookieValue;

        /// <summary>
        /// Initializes a new instance of the HttpRequestCookie class
        /// </summary>
        public HttpRequestCookie()
        {
            this.name = String.Empty;
            this.cookieValue = String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the HttpRequestCookie class with 
        /// specified name and value 
        /// </summary>
        /// <param name="cookieName">Cookie name</param>
        /// <param name="cookieValue">Cookie value</param>
        public HttpRequestCookie(string cookieName, string cookieValue)
        {
            this.name = cookieName;
            this.cookieValue = cookieValue;
        }

        /// <summary>
        /// Gets or sets the cookie name
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the cookie value
        /// </summary>
        public string Value
        {
            get { return this.cookieValue; }
            set { this.cookieValue = value; }
        }
    }
}
