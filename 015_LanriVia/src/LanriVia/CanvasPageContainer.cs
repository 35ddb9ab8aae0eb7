namespace LanriVia
{
    /// <summary>
    /// The canvas container holding a header, a footer and a repeating source section
    /// </summary>
    internal class CanvasPageContainer : CanvasContainerBase
    {
        #region Constants

        static readonly int kindValue = 2;

        #endregion

        #region Private vars

        // header element list
        private ElementList header = null;

        // repeating source section
        private RepeatingSection source = null;

        // footer element list
        private ElementList footer = null;

        #endregion 

        #region Properties

        /// <summary>
        /// Gets the repeating source section
        /// </summary>
        public RepeatingSection GetSource()
        {
            return source;
        }

        /// <summary>
        /// Sets the repeating source section
        /// </summary>
        public void SetSource(RepeatingSection value)
        {
            this.source = value;
        }

        /// <summary>
        /// Gets the header element list
        /// </summary>
        public ElementList GetHeader()
        {
            return header;
        }

        /// <summary>
        /// Sets the header element list
        /// </summary>
        public void SetHeader(ElementList value)
        {
            header = value;
        }

        /// <summary>
        /// Gets the footer element list
        /// </summary>
        public ElementList GetFooter()
        {
            return footer;
        }

        /// <summary>
        /// Sets the footer element list
        /// </summary>
        public void SetFooter(ElementList value)
        {
            footer = value;
        }

        #endregion

        #region Internal methods

        protected override int GetKind()
        {
            return kindValue;
        }

        // fill in the mapping with pairs [key, element object]
        protected override void BuildChildren()
        {
            base.BuildChildren();

            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), GetHeader());

            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), new ContentElement(GetSource()));

            if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), GetFooter());
        }

        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public CanvasPageContainer()
        {
        }
    }
}
