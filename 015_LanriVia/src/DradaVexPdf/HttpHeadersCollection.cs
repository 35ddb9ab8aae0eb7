using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// This class provides access to HTTP headers of a HTTP request or response
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class HttpHeadersCollection : IEnumerable
	{
		private NameValueCollection req = new NameValueCollection();

		/// <summary>
		/// Gets the number of headers in collection.
		/// </summary>
		public int Count
		{
			get
			{
				return req.Count;
			}
		}

		/// <summary>
		/// Clear the HTTP headers collection
		/// </summary>
		public void Clear()
		{
			req.Clear();
		}

		/// <summary>
		/// Get the enumerator for this collection
		/// </summary>
		/// <returns>IEnumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return new HeaderEnumerator(this);
		}

        /// <summary>
        /// Adds an HTTP request header
        /// </summary>
        /// <param name="headerName">The HTTP request header name: Accept, Accept-Charset, Accept-Encoding, Accept-Language, Authorization, Cache-Control, Cookie, Host, Pragma, Referer, User-Agent, Content-Type, Content-Length, Range, If-Match, If-Modified-Since, If-None-Match, If-Range ect.</param>
        /// <param name="headerValue">The HTTP request header value</param>
        public void AddRequestHeader(string headerName, string headerValue)
        {
            if (headerName == null)
                return;
            if (headerValue == null)
            {
                return;
            }
            req.Add(headerName, headerValue);
        }

		/// <summary>
		/// Gets the header at index the specified index
		/// </summary>
		/// <param name="index">The zero-based index of the header to get.</param>
		/// <returns>The header at the specified index.</returns>
		public HttpRequestHeader this[int index]
		{
			get
			{
				if (index < 0 || index >= req.Count)
					return null;
				string key = req.GetKey(index);
				string val = req.Get(key);
				return new HttpRequestHeader(key, val);
			}
		}


		private class HeaderEnumerator: IEnumerator
		{
			private HttpHeadersCollection req;
			private int currIndex = -1;

			public HeaderEnumerator(HttpHeadersCollection req)
			{
				this.req = req;
			}

			public bool MoveNext()
			{
				if (++currIndex < req.Count)
					return true;
				else
					return false;
			}

			public void Reset()
			{
				currIndex = -1;
			}

			public object Current
			{
				get
				{
					return req[currIndex];
				}
			}
		}

	}
}
