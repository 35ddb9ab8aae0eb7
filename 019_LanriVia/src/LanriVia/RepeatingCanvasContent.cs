using System;

namespace LanriVia
{
    /// <summary>
    /// Dictionary holding the content of a canvas repeated in PDF pages
    /// </summary>
    internal class RepeatingCanvasContent : PdfDictionary
    {
        private CidFontType canvas;
        private string label;
        private PageLabel2 shape;
        private PageRegion barcode;
        private int pageNumber;
        private ElementList html;

        /// <summary>
        /// Gets or sets the canvas
        /// </summary>
        public CidFontType Canvas
        {
            get { return this.canvas; }
            set { this.canvas = value; }
        }

        /// <summary>
        /// Gets or sets the label
        /// </summary>
        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        /// <summary>
        /// Gets or sets the shape
        /// </summary>
        public PageLabel2 Shape
        {
            get { return this.shape; }
            set { this.shape = value; }
        }

        /// <summary>
        /// Gets or sets the barcode
        /// </summary>
        public PageRegion Barcode
        {
            get { return this.barcode; }
            set { this.barcode = value; }
        }

        /// <summary>
        /// Gets or sets the page number
        /// </summary>
        public int PageNumber
        {
            get { return this.pageNumber; }
            set { this.pageNumber = value; }
        }

        /// <summary>
        /// Gets or sets the HTML content
        /// </summary>
        public ElementList Html
        {
            get { return this.html; }
            set { this.html = value; }
        }

        /// <summary>
        /// Initializes a new instance of the RepeatingCanvasContent class
        /// </summary>
        public RepeatingCanvasContent()
        {
        }

        /// <summary>
        /// Serialize to the specified writer
        /// </summary>
        /// <param name="writer">The writer</param>
        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            this.AddTypeEntry();

            this.AddEntry(this.Canvas);
            this.AddEntry(this.Label);
            this.AddEntry(this.Shape);
            this.AddEntry(this.Barcode);
            this.AddEntry(this.PageNumber);
            this.AddEntry(this.Html);

            base.Serialize(writer);
        }

        private void AddTypeEntry()
        {
            TextValue typeObj = this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), typeObj);
        }

        private void AddEntry(CidFontType canvasValue)
        {
            TextValue canvasObj = this.MakeKey(canvasValue.ToString());
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), canvasObj);
        }

        private void AddEntry(string str)
        {
            if (str == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

            TextValue strObj = this.MakeKey(str);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), strObj);
        }

        private void AddEntry(PageLabel2 shapeValue)
        {
            if (shapeValue == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), shapeValue);
        }

        private void AddEntry(PageRegion barcodeValue)
        {
            if (barcodeValue == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            PageWrapper barcodeObj = new PageWrapper(barcodeValue);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), barcodeObj);
        }

        private void AddEntry(int index)
        {
            LongItem indexObj = new LongItem(index);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), indexObj);
        }

        private void AddEntry(ElementList htmlValue)
        {
            if ( htmlValue == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), htmlValue);
        }
    }
}
