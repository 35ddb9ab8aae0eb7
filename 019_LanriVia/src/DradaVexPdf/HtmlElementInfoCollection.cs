using System;
using System.Collections;

namespace DradaVexPdf
{
    //!Documentation Start
    //! ---
    //! title: HtmlElementInfoCollection
    //! page_title: HtmlElementInfoCollection Class
    //! description: A collection of information about HtmlElement instances within the HTML page.
    //! group: MainDLLInterface/properties
    //! slug: HtmlElementInfoCollection
    //! tags: reference
    //! published: True
    //! position: 58
    //! ---
    // A collection of information about HtmlElement instances within the HTML page
    //!Documentation End
    public class HtmlElementInfoCollection : IEnumerable
    {
        // number of items in the collection
        public int Count { 
            get {
                // return collection count
                return m_HtmlElementsInfo.Count; 
            }
        }
        // clear the collection
        public void Clear()
        {
            m_HtmlElementsInfo.Clear();
        }
        #region Internal interface
        // enumerator implementation for this collection
        private class CollectionEnumerator: IEnumerator
        {
            private HtmlElementInfoCollection m_Container;
            private int m_CurrentIndex = -1;
            public CollectionEnumerator(HtmlElementInfoCollection container)
            {
                m_Container = container;
            }
            public bool MoveNext()
            {
                m_CurrentIndex++;
                // The count is read on every step, so items added or cleared during enumeration
                // change what is visited; no version check guards against it.
                return (m_CurrentIndex < m_Container.Count);
            }
            public object Current
            {
                get
                {
                    // Current goes through the public indexer, which turns an out-of-range
                    // position into null instead of an exception.
                    return m_Container[m_CurrentIndex];
                }
            }
            public void Reset()
            {
                // Reset goes back to -1 so the next MoveNext lands on index 0.
                m_CurrentIndex = -1;
            }
        }
        // return the collection item enumerator 
        public IEnumerator GetEnumerator()
        {
            return new CollectionEnumerator(this);
        }
        // add oject to collection
        internal void Add(HtmlElementInfo element)
        {
            // Null entries are silently dropped, so every stored item can be cast and its members
            // read without a null check.
            if (element == null) return;
            m_HtmlElementsInfo.Add(element);
        }
        #endregion
        #region Protected members
        /// <summary>
        /// Holds only non-null HtmlElementInfo items in insertion order, which the indexer's cast
        /// relies on.
        /// </summary>
        private ArrayList m_HtmlElementsInfo = new ArrayList();
        #endregion
        #region Public members
        // Indexer to get HtmlElementInfo objects from this collection 
        public HtmlElementInfo this[int index] { 
            get {
                // null element if index is out of range
                if (index < 0 || index >= m_HtmlElementsInfo.Count) return null;
                return (HtmlElementInfo)m_HtmlElementsInfo[index];
            }
        }

        // find a HtmlElementInfo from this collection with the specified ID
        public HtmlElementInfo FindElementByID(string id) {
            if (id == null) return null;
            foreach (HtmlElementInfo element in m_HtmlElementsInfo)
                if (element.ID != null && element.ID.Equals(id, StringComparison.OrdinalIgnoreCase)) return element;
            return null;
        }
        
        // find a HtmlElementInfo from this collection with the specified collect ID
        public HtmlElementInfo FindElementByCollectID(string collectId) {
            // null ID not found
            if (collectId == null) return null;
            foreach (HtmlElementInfo element in m_HtmlElementsInfo)
                if (element.CollectID != null && element.CollectID.Equals(collectId, StringComparison.OrdinalIgnoreCase)) return element;
            return null;
        }

        //! Documentation Start
        //! ---
        //! title: FindElementByTag
        //! page_title: HtmlElementInfoCollection.FindElementByTag Method
        //! description: Finds all HtmlElementInfo instances contained in the HtmlElementInfoCollection that have the specified tag name
        //! slug: HtmlElementInfoCollection.FindElementByTag
        //! ---
        //! Finds all HtmlElementInfo instances contained in the HtmlElementInfoCollection that have a specific HTML tag name.
        //! For example, you can use this method to find all the hyperlinks in the HTML page.
        //!Documentation End
        // find all HtmlElementInfo from this collection with the specified HTML tag
        public HtmlElementInfo[] FindElementByTag(string tag)
        {
            // null tag not found
            if (tag == null) return null;
            // Matches are gathered first because the result array length is only known after the
            // scan.
            ArrayList elements = new ArrayList();
            // find the tags in this collection
            foreach (HtmlElementInfo element in m_HtmlElementsInfo)
                if (element.Tag != null && element.Tag.Equals(tag, StringComparison.OrdinalIgnoreCase)) elements.Add(element);
            // no matching elements found
            if (elements.Count == 0) return null;
            // return them as an array
            HtmlElementInfo[] tagElements = new HtmlElementInfo[elements.Count];
            // The array keeps collection order; callers get null rather than an empty array when
            // nothing matches.
            elements.CopyTo(tagElements);
            return tagElements;
        }
        #endregion
    }
}
