using System;

namespace LanriVia
{
    /// <summary>
    /// Represents the parent class for canvas containers
    /// </summary>
    internal abstract class CanvasContainerBase : PdfDictionary
    {
        #region Private vars

        // current value of this container
        private ElementValue currentValue;

        #endregion

        #region Protected methods

        // returns the kind of this container
        protected abstract int GetKind();

        // fill in the mapping with pairs [key, element object]
        protected virtual void BuildChildren()
        {
            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new TextElement(GetCurrentValue().ToString()));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current value
        /// </summary>
        public ElementValue GetCurrentValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Sets the current value
        /// </summary>
        public void SetCurrentValue(ElementValue value)
        {
            currentValue = value;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Class constructor
        /// </summary>
        public CanvasContainerBase()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Called to write the contents of the object to the PDF file
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            // create the mapping node
            BuildChildren();

            base.WriteObject(writer);
        }
        #endregion

        #region Internal methods

        // fill this object elements with default values
        private void InitializeDefaults()
        {
            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new IntegerElement(GetKind()));
        }

        #endregion
    }
}
