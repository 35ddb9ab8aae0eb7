using System;

namespace LanriVia
{
    /// <summary>
    /// Represents the parent class for canvas layers
    /// </summary>
    internal abstract class CanvasLayerBase : PdfDictionary
    {
        #region Private vars

        // the text element
        private TextElement element = null;
        #endregion

        #region Protected methods
        /// <summary>
        /// Item id of this layer
        /// </summary>
        protected abstract int GetItemId();

        /// <summary>
        /// Adds the integer item to the mapping structure
        /// </summary>
        protected virtual void AddIntegerItems()
        {
            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new IntegerElement(GetItemId()));
        }

        /// <summary>
        /// Adds the text element to the mapping structure
        /// </summary>
        protected virtual void AddElementItem()
        {
            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) && TextElement.NotEquals(EnsureElement(), null))
            {
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), EnsureElement());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the text element, creating it when missing
        /// </summary>
        protected internal TextElement EnsureElement()
        {
            if (TextElement.ValueEquals(element, null))
                element = new TextElement();
            return element;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Constructor
        /// </summary>
        public CanvasLayerBase()
        {
            this.InitializeDefaults();
        }

        /// <summary>
        /// Called to write the contents of the object to the PDF file
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            AddIntegerItems();
            AddElementItem();

            base.WriteObject(writer);

        }
        #endregion

        #region Internal methods

        // fill this object elements with default values
        private void InitializeDefaults()
        {
            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
        }

        #endregion
    }

}
