namespace LanriVia
{
    /// <summary>
    /// Holds a canvas layer and its text element
    /// </summary>
    internal class LayerTextHolder
    {
        #region Private vars

        // the canvas layer
        private CanvasLayerBase layer = null;

        // the text element
        private TextElement textElement = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the canvas layer
        /// </summary>
        public CanvasLayerBase GetLayer()
        {
            return layer;
        }

        /// <summary>
        /// Sets the canvas layer
        /// </summary>
        public void SetLayer(CanvasLayerBase value)
        {
            this.layer = value;
        }

        /// <summary>
        /// Gets the text element, creating it when missing
        /// </summary>
        protected internal TextElement GetOrCreateElement()
        {
            if (!TextElement.ValueEquals(textElement, null))
                return textElement;

            if (this.GetText() == null)
            {
                textElement = new TextElement();
                return textElement;
            }

            textElement = new TextElement(this.GetText());

            return textElement;
        }

        /// <summary>
        /// Gets the text
        /// </summary>
        protected internal string GetText()
        {
            if (TextElement.ValueEquals(textElement, null))
                return null;

            return textElement.GetValue();
        }

        /// <summary>
        /// Sets the text
        /// </summary>
        protected internal void SetText(string value)
        {
            if (TextElement.ValueEquals(textElement, null) || textElement.GetValue() != value)
                textElement = new TextElement(value);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public LayerTextHolder(CanvasLayerBase owner)
        {
            this.SetLayer(owner);
        }

        /// <summary>
        /// Takes the text from the context when no text is set
        /// </summary>
        /// <param name="src"></param>
        internal void BindTo(PdfContext src)
        {
            if (this.GetText() != null)
                return;

            SetText(src.GetName());
        }
        #endregion
    }
}
