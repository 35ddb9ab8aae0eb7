using System;

namespace LanriVia
{
    /// <summary>
    /// A dictionary that collects key and value pairs and writes them with their bounds
    /// </summary>
    internal class ElementTree : PdfDictionary
    {
        private bool visible;
        private ElementList kids;
        private ElementList trail;

        #region Public Methods and Properties

        /// <summary>
        /// Gets a value indicating whether the pairs are written without bounds
        /// </summary>
        public bool IsVisible
        {
            get { return visible; }
        }

        /// <summary>
        /// Sets a value indicating whether the pairs are written without bounds
        /// </summary>
        public void SetIsVisible(bool isVisible)
        {
            if (visible != isVisible)
                visible = isVisible;
        }

        /// <summary>
        /// Gets the list of keys and values, created on first use
        /// </summary>
        public ElementList Trail
        {
            get
            {
                if (trail == null)
                    trail = new ElementList();
                return trail;
            }
        }

        /// <summary>
        /// Gets the first key
        /// </summary>
        public PdfString FirstElement
        {
            get { return GetBoundaryElement(true); }
        }

        /// <summary>
        /// Gets the last key
        /// </summary>
        public PdfString LastElement
        {
            get { return GetBoundaryElement(false); }
        }

        #endregion

        #region Constructor

        public ElementTree()
        {
        }

        #endregion

        #region Internal Methods and Properties

        /// <summary>
        /// Adds a key and a reference to its value
        /// </summary>
        public void AddNode(PdfString key, IPdfObject value)
        {
            const int errorIndex = 3;

            if (key == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", errorIndex));
            if (value == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", errorIndex));

            Trail.Add(key);
            ContentElement reference = new ContentElement(value);
            Trail.Add(reference);
        }

        /// <summary>
        /// Adds a text key and a reference to its value
        /// </summary>
        public void AddText(string key, IPdfObject value)
        {
            const int errorIndex = 9;

            if (key == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", errorIndex));
            if (value == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", errorIndex));

            PdfString text = new PdfString(key);
            AddNode(text, value);
        }

        /// <summary>
        /// Updates the entries and writes the dictionary
        /// </summary>
        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            UpdateEntries();
            base.WriteObject(writer);
        }

        #endregion

        #region Private Methods

        private PdfString GetBoundaryElement(bool first)
        {
            PdfString result = null;

            if (IsVisible)
            {
                if (trail != null && trail.Count > 1)
                {
                    if (first)
                        result = trail.ElementAt(0) as PdfString;
                    else
                        result = trail.ElementAt(trail.Count - 2) as PdfString;
                }
                return result;
            }

            ElementTree child = null;
            if (kids != null && kids.Count > 0)
            {
                ContentElement reference = null;
                if (first)
                    reference = kids.ElementAt(0) as ContentElement;
                else
                    reference = kids.ElementAt(kids.Count - 1) as ContentElement;

                child = reference.GetTarget() as ElementTree;
                if (child != null)
                    result = child.GetBoundaryElement(first);
            }

            return result;
        }

        private void UpdateEntries()
        {
            const int entryIndex = 12;

            if (kids == null)
                Put(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex), Trail);
            else
                Put(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex), kids);

            if (IsVisible)
                return;

            ElementList limits = new ElementList();
            limits.Add(FirstElement);
            limits.Add(LastElement);
            Put(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", entryIndex), limits);
        }

        #endregion
    }
}
