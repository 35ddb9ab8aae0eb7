namespace DradaVexPdf {
	public class HttpHeadersCollection : System.Collections.IEnumerable {
		private System.Collections.Specialized.NameValueCollection headers = new System.Collections.Specialized.NameValueCollection();
		public int Count {
			get {
				return headers.Count;
			}
		}
		public void Clear() {
			headers.Clear();
		}
		public System.Collections.IEnumerator GetEnumerator() {
			return new HttpHeadersCollection.HeaderEnumerator(this);
		}
		public void AddRequestHeader(string headerName, string headerValue) {
			if (headerName == null || headerValue == null) {
				return;
			}
			headers.Add(headerName, headerValue);
		}

		public HttpRequestHeader this[int index] {
			get {
				if (index < 0 || index >= headers.Count) {
					return null;
				}
				string name = headers.Keys[index];
				string value = headers[name];
				return new HttpRequestHeader(name, value);
			}
		}

		private class HeaderEnumerator : System.Collections.IEnumerator {
			private HttpHeadersCollection collection;
			private int position = -1;
			public HeaderEnumerator(HttpHeadersCollection collection) {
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
