using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// The options an HTML conversion ran with, handed back with its drawing; the painters read them
    /// </summary>
    internal class PdfOptions
    {
        /// <summary>Only the text records of a drawing are played</summary>
        public bool TextOnly;

        /// <summary>Images with empty bounds are drawn too</summary>
        public bool RenderAllImages;

        /// <summary>The drawing is clipped to the text, table and column regions of the page</summary>
        public bool ClipEnabled;

        public bool SmoothEdges;

        public bool ExpandTextClip;

        public bool HasCache;

        public bool UseFallbackRenderer;

        public bool NestOutlines;

        /// <summary>Size of the page the drawing was made for</summary>
        public Size PageSize;
    }
}
