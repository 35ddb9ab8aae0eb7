namespace DradaVexPdf
{
    //!Documentation Start
    //! ---
    //! title: HtmlLoadedParams
    //! page_title: HtmlLoadedParams Class
    //! description: Provides available specific html properties when load html finished.
    //! slug: HtmlLoadedParams
    //! tags: Class
    //! category: API Reference
    //! ---
    //!Documentation End
    public class HtmlLoadedParams
    {
        //! Documentation Start
        //! ---
        //! title: HtmlLoadedParams
        //! page_title: HtmlLoadedParams Method
        //! description: Internal use.
        //! slug: HtmlLoadedParams.HtmlLoadedParams
        //! tags: Method
        //! ---
        //!Documentation End
        internal HtmlLoadedParams(int htmlWidthPx, int htmlHeightPx, float htmlWidthPoints, float htmlHeightPoints)
        {
            // All four values are stored as given, with no check that pixels and points describe
            // the same size or are positive.
            m_htmlWidthPx = htmlWidthPx;
            m_htmlHeightPx = htmlHeightPx;
            m_htmlWidthPoints = htmlWidthPoints;
            m_htmlHeightPoints = htmlHeightPoints;
        }

        //! Documentation Start
        //! ---
        //! title: HtmlWidthPx
        //! page_title: HtmlLoadedParams.HtmlWidthPx Property
        //! description: The width of the html loaded.
        //! slug: HtmlLoadedParams.HtmlWidthPx
        //! tags: Property
        //! ---
        //! The width of the html loaded.
        //!Documentation End
        public int HtmlWidthPx 
        {
            // Read-only after construction; only internal code can build an instance, so callers
            // cannot change these sizes.
            get { return m_htmlWidthPx; }
        }

        //! Documentation Start
        //! ---
        //! title: HtmlHeightPx
        //! page_title: HtmlLoadedParams.HtmlHeightPx Property
        //! description: The height of the html loaded.
        //! slug: HtmlLoadedParams.HtmlHeightPx
        //! tags: Property
        //! ---
        //! The height of the html loaded.
        //!Documentation End
        public int HtmlHeightPx
        {
            get { return m_htmlHeightPx; }
        }

        //! Documentation Start
        //! ---
        //! title: HtmlWidthPoints
        //! page_title: HtmlLoadedParams.HtmlWidthPoints Property
        //! description: The width of the html loaded.
        //! slug: HtmlLoadedParams.HtmlWidthPoints
        //! tags: Property
        //! ---
        //! The width of the html loaded.
        //!Documentation End
        public float HtmlWidthPoints
        {
            // Points are kept separately from pixels, so no conversion happens here; the caller
            // supplies both already computed.
            get { return m_htmlWidthPoints; }
        }

        //! Documentation Start
        //! ---
        //! title: HtmlHeightPoints
        //! page_title: HtmlLoadedParams.HtmlHeightPoints Property
        //! description: The height of the html loaded.
        //! slug: HtmlLoadedParams.HtmlHeightPoints
        //! tags: Property
        //! ---
        //! The height of the html loaded.
        //!Documentation End
        public float HtmlHeightPoints
        {
            get { return m_htmlHeightPoints; }
        }
        
        /// <summary>
        /// Pixel sizes are whole numbers while point sizes are floats, since a point measure of a
        /// pixel size can be fractional, for example 1000 px at 0.75 points per pixel gives 750
        /// points.
        /// </summary>
        private int m_htmlWidthPx;
        private int m_htmlHeightPx;
        private float m_htmlWidthPoints;
        private float m_htmlHeightPoints;
    }
}
