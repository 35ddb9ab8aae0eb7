namespace DradaVexPdf
{
    /// <summary>
    /// Defines an abstract object that can provide a layout object to be written in a PDF page
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public abstract class PdfObject
    {
        /// <summary>
        /// Layout the object
        /// </summary>
        /// <param name="canvas">The PDF canvas that can be used to measure text and graphics.
        /// Use the canvas contents size or display size for layout</param>
        /// <returns>PDF layout object or null if layout was not possible</returns>
        internal abstract PdfLayoutInfo LayoutObject(PdfCanvas canvas);

        /// <summary>
        /// Initializes a new instance of the DradaVexPdf.PdfObject class
        /// </summary>
        protected PdfObject() { }
    }
}
