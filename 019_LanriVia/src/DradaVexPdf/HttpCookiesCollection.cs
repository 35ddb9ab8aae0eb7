namespace DradaVexPdf {
	public class HttpCookiesCollection : System.Collections.IEnumerable {
		private System.Collections.Specialized.NameValueCollection cookies = new System.Collections.Specialized.NameValueCollection();
		public int Count {
			get {
				return cookies.Count;
			}
		}
		public void Clear() {
			cookies.Clear();
		}
		public System.Collections.IEnumerator GetEnumerator() {
			return new HttpCookiesCollection.CookieEnumerator(this);
		}
		public void AddCookie(string cookieName, string cookieValue) {
			if (cookieName == null || cookieValue == null) {
				return;
			}
			cookies.Add(cookieName, cookieValue);
		}

		public HttpRequestCookie this[int index] {
			get {
				if (index < 0 || index >= cookies.Count) {
					return null;
				}
				string name = cookies.Keys[index];
				string value = cookies[name];
				return new HttpRequestCookie(name, value);
			}
		}

		private class CookieEnumerator : System.Collections.IEnumerator {
			private HttpCookiesCollection collection;
			private int position = -1;
			public CookieEnumerator(HttpCookiesCollection collection) {
				this.collection = collection;
			}
			public bool MoveNext() {
				position++;
				return position < collection.Count;
			}
			public void Reset() {
				position = -1;
			}
			public object Current {
				get {
					return collection[position];
				}
			}
		}
	}
}
