namespace LanriVia
{
    /// <summary>
    /// Holds the font and the brushes of an element
    /// </summary>
    internal class StyleSet : ElementStyle
    {
        /// <summary>
        /// font
        /// </summary>
        private InternalBorderStyle font;

        /// <summary>
        /// fill brush
        /// </summary>
        private PdfColor2 fillBrush;
        /// <summary>
        /// stroke brush
        /// </summary>
        private PdfColor2 strokeBrush;
        /// <summary>
        /// shadow brush
        /// </summary>
        private PdfColor2 shadowBrush;
            

        /// <summary>
        /// Creates a new instance
        /// </summary>
        ///  <returns></returns>
        public static StyleSet Create()
        {
            return new StyleSet();
        }

        /// <summary>
        /// Gets the font
        /// </summary>
        /// <returns></returns>
        public InternalBorderStyle GetFont()
        {
            return font;
        }

        /// <summary>
        /// Sets the font
        /// </summary>
        /// <param name="font"></param>
        public void SetFont(InternalBorderStyle font)
        {
            if (this.font == font)
                return;

            this.font = font;
        }


        /// <summary>
        /// Gets the fill brush
        /// </summary>
        /// <returns></returns>
        public PdfColor2 GetFillBrush()
        {
            return fillBrush;
        }

        /// <summary>
        /// Sets the fill brush
        /// </summary>
        /// <param name="fillBrush"></param>
        public void SetFillBrush(PdfColor2 fillBrush)
        {
            this.fillBrush = fillBrush;
        }


        /// <summary>
        /// Gets the stroke brush
        /// </summary>
        /// <returns></returns>
        public PdfColor2 GetStrokeBrush()
        {
            return strokeBrush;
        }

        /// <summary>
        /// Sets the stroke brush
        /// </summary>
        /// <param name="strokeBrush"></param>
        public void SetStrokeBrush(PdfColor2 strokeBrush)
        {
            this.strokeBrush = strokeBrush;
        }

        /// <summary>
        /// Gets the shadow brush
        /// </summary>
        /// <returns></returns>
        public PdfColor2 GetShadowBrush()
        {
            return shadowBrush;
        }

        /// <summary>
        /// Sets the shadow brush
        /// </summary>
        /// <param name="shadowBrush"></param>
        public void SetShadowBrush(PdfColor2 shadowBrush)
        {
            this.shadowBrush = shadowBrush;
        }
    }
}
