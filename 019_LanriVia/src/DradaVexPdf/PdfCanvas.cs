using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Abstract base class implemented to provide a surface to be written on external to a PdfDocument
    /// </summary>
    public abstract class PdfCanvas
    {
        #region Internal members

        internal PdfDocument document = null;
        internal CanvasContent nativeCanvas;

        #endregion

        #region Public methods and properties

        public PdfDocument ParentDocument { get { return document; } }

        public System.Drawing.RectangleF DrawableRectangle { get { int errorCode = 3;try { return nativeCanvas.Bounds; } catch { throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode))); } } }

        public abstract PdfLayoutInfo Layout(PdfObject pdfObject);

        #endregion
    }
}
