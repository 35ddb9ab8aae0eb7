using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Contains the extrinsic width and height of the HTML contents that were measured using the current page layout settings
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class HtmlLoadedParams
    {
        /// <summary>
        /// The pixel and point sizes are stored separately and never converted from one another
        /// here, so each pair must be passed already matching.
        /// </summary>
        private int _htmlWidthPx;
        private int _htmlHeightPx;
        private float _htmlWidthPoints;
        private float _htmlHeightPoints;
        /// <summary>
        /// Only code inside the library can create an instance, so the four measured sizes are
        /// fixed once built and cannot be changed by callers.
        /// </summary>
        internal HtmlLoadedParams(int htmlWidthPx, int htmlHeightPx, float htmlWidthPoints, float htmlHeightPoints)
        {
            // No range check is made, so zero or negative sizes are kept exactly as given.
            this._htmlWidthPx = htmlWidthPx;
            this._htmlHeightPx = htmlHeightPx;
            this._htmlWidthPoints = htmlWidthPoints;
            this._htmlHeightPoints = htmlHeightPoints;
        }

        /// <summary>
        /// The width of the area occupied by the contents of the HTML page
        /// </summary>
        public int HtmlWidthPx { get { return _htmlWidthPx; } }
        /// <summary>
        /// The height of the area occupied by the contents of the HTML page
        /// </summary>
        public int HtmlHeightPx { get { return _htmlHeightPx; } }
        /// <summary>
        /// The width of the area occupied by the contents of the HTML page
        /// </summary>
        public float HtmlWidthPoints { get { return _htmlWidthPoints; } }
        /// <summary>
        /// The height of the area occupied by the contents of the HTML page
        /// </summary>
        public float HtmlHeightPoints { get { return _htmlHeightPoints; } }
    }
}
