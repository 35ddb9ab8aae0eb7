namespace LanriVia
{
    /// <summary>
    /// The signature value of a signature field: the dictionary the field's value entry refers to
    /// </summary>
    internal class RepeatingCanvasPageEvent : PdfDictionary
    {
        private ElementWalker document;

        private PageElement signature;

        public RepeatingCanvasPageEvent(ElementWalker document, PageElement signature)
        {
            this.document = document;
            this.signature = signature;
        }
    }
}
