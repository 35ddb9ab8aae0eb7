using System;
using System.Collections;
using System.Collections.Specialized;

namespace DradaVexPdf
{
    /// <summary>
    /// A collection of HttpPostField objects
    /// </summary>
    public class HttpPostFieldsCollection : IEnumerable
    {
        /// <summary>
        /// Gets the number of items in the collection
        /// </summary>
        public int Count
        {
            get { return postFields.Count; }
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            postFields.Clear();
        }

        /// <summary>
        /// Gets an enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return new FieldEnumerator(this);
        }


        /// <summary>
        /// Adds a post field to the collection
        /// </summary>
        /// <param name="postFieldName">The name of the HTTP post field</param>
        /// <param name="postFieldValue">The value of HTTP post field</param>
        public void AddPostField(string postFieldName, string postFieldValue)
        {
            // A null name or value is dropped silently instead of throwing, so Count does not grow
            // for such a call.
            if (postFieldName == null || postFieldValue == null)
                return;

            // NameValueCollection merges a repeated name into one entry, so adding the same name
            // twice keeps Count unchanged and joins the values with commas.
            postFields.Add(postFieldName, postFieldValue);
        }

        /// <summary>
        /// Indexer for the HttpPostField items of the collection
        /// </summary>
        public HttpPostField this[int index]
        {
            get
            {
                // An out of range index returns null instead of throwing.
                if (index < 0 || index >= postFields.Count)
                    return null;

                // Keys are kept in first insertion order, so index order matches the order names
                // were first added.
                string name = postFields.Keys[index];
                string val = postFields[name];

                // Each read builds a new HttpPostField, so changing the returned object does not
                // alter the collection.
                return new HttpPostField(name, val);
            }
        }

        NameValueCollection postFields = new NameValueCollection();

        ///<summary>
        /// Post fields enumerator
        /// </summary>
        private class FieldEnumerator : IEnumerator
        {
            HttpPostFieldsCollection collection;
            int position = -1;

            public FieldEnumerator(HttpPostFieldsCollection list)
            {
                this.collection = list;
            }

            /// <summary>
            /// The enumerator reads the live collection by index, so adding or clearing during a
            /// walk changes what later steps return.
            /// </summary>
            public bool MoveNext()
            {
                position++;
                return (position < collection.Count);
            }

            public void Reset()
            {
                position = -1;
            }

            public object Current
            {
                get
                {
                    // Before the first MoveNext or after the end, position is out of range and
                    // Current gives null.
                    return collection[position];
                }
            }
        }
    }
}
