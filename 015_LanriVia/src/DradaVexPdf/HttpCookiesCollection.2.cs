using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;

namespace DradaVexPdf
{
    /// <summary>
    /// Collection of HttpRequestCookie objects
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class HttpCookiesCollection : IEnumerable
    {
		/// <summary>
		/// Gets the count
		/// </summary>
		public int Count
		{
			get
			{
				return cookies.Count;
			}
		}
        #region internal members

        private NameValueCollection cookies = new NameValueCollection();
        #endregion

        /// <summary>
        /// Creates new instance of this class
        /// </summary>
        public HttpCookiesCollection()
        { } // ctor

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            cookies.Clear();
        } // Clear

		/// <summary>
		/// Gets the enumerator
		/// </summary>
		/// <returns>Enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return new CookieEnumerator(this);
        } // GetEnumerator

        private class CookieEnumerator : IEnumerator
        {
            private HttpCookiesCollection collection;
            private int position = -1;

            public CookieEnumerator(HttpCookiesCollection collection)
            {
                this.collection = collection;
            } // ctor

            public bool MoveNext()
            {
                position++;
                return position < collection.Count;
            } // MoveNext

            public void Reset()
            {
                position = -1;
            } // Reset

			public object Current
			{
				get
				{
					return collection[position];
				}
			}
        } // CookieEnumerator collection enumerator class

        /// <summary>
        /// Adds new cookie
        /// </summary>
        /// <param name="cookieName">Name of the cookie</param>
        /// <param name="cookieValue">Value of the cookie</param>
        public void AddCookie(string cookieName, string cookieValue)
        {
            if (cookieValue == null || cookieName == null)
                return;
            cookies.Add(cookieName, cookieValue);
        } // AddCookie

        /// <summary>
        /// Gets a HttpRequestCookie object at given position
        /// </summary>
        /// <param name="index">Position of the object</param>
        /// <returns>The object</returns>
        public HttpRequestCookie this[int index]
        {
            get
            {
                if (index < 0)
                    return null;
                if (index < cookies.Count)
                {
                    var name = cookies.Keys[index];
                    var value = cookies[name];
                    return new HttpRequestCookie(name, value);
                }
                return null;
            } // get
        } // this

    } //  HttpCookiesCollection class

}
