using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Defines a HTTP request header
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class HttpRequestHeader
    {
        private string name;
        private string headerValue;

        /// <summary>
        /// Initializes a new instance of the HttpRequestHeader class
        /// </summary>
        public HttpRequestHeader()
        {
            this.name = String.Empty;
            this.headerValue = String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the HttpRequestHeader class with 
        /// specified name and value 
        /// </summary>
        /// <param name="headerName">Header name</param>
        /// <param name="headerValue">Header value</param>
        public HttpRequestHeader(string headerName, string headerValue)
        {
            this.name = headerName;
            this.headerValue = headerValue;
        }

        /// <summary>
        /// Gets or sets the header name
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the header value
        /// </summary>
        public string Value
        {
            get { return this.headerValue; }
            set { this.headerValue = value; }
        }
    }
}
