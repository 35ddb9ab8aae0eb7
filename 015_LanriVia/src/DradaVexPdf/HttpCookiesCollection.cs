using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;

namespace DradaVexPdf
{
    /// <summary>
    /// Defines a collections of cookies that represents the HTTP request cookies
    /// sent with a HTTP request for a web page converted to PDF
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class HttpCookiesCollection : IEnumerable
    {
        NameValueCollection cookies = new NameValueCollection();

        /// <summary>
        /// Get the number of elements contained in the collection 
        /// </summary>
        public int Count
        {
            get { return this.cookies.Count; }
        }

        /// <summary>
        /// Remove all the cookies from the collection
        /// </summary>
        public void Clear()
        {
            this.cookies.Clear();
        }

        /// <summary>
        /// Enumerator for the HttpCookie collection
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new CookieEnumerator(this);
        }

        /// <summary>
        /// Add a new cookie to the collection
        /// </summary>
        /// <param name="cookieName">Cookie name</param>
        /// <param name="cookieValue">Cookie value</param>
        public void AddCookie(string cookieName, string cookieValue)
        {
            if (cookieName == null || cookieValue == null)
                return;

            this.cookies.Add(cookieName, cookieValue);
        }

        /// <summary>
        /// Get the cookie at the specified index
        /// </summary>
        public HttpRequestCookie this[int index]
        {
            get
            {
                if (index < 0 || index >= this.cookies.Count)
                    return null;

                string cookieName = this.cookies.Keys[index];
                string cookieValue = this.cookies[cookieName];

                return new HttpRequestCookie(cookieName, cookieValue);
            }
        }


        /// <summary>
        /// Enumerator for the HttpCookie collection
        /// </summary>
        private class CookieEnumerator : IEnumerator
        {
            HttpCookiesCollection collection;
            int curIndex = -1;

            public CookieEnumerator(HttpCookiesCollection collection)
            {
                this.collection = collection;
            }

            public bool MoveNext()
            {
                this.curIndex++;
                return (this.curIndex < collection.Count);
            }

            public void Reset()
            {
                this.curIndex = -1;
            }

            public Object Current
            {
                get
                {
                    return this.collection[this.curIndex];
                }
            }
        }
    }
}
