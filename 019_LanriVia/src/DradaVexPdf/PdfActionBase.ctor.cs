using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents the base action class
    /// </summary>
    public abstract class PdfActionBase
    {
        /// <summary>
        /// Starts null and is only visible inside this assembly.
        /// </summary>
        internal ISourceProvider implementation = null;
    }
}
