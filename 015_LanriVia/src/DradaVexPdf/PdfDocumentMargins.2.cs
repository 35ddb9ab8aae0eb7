using System;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents the page margins 
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfDocumentMargins
    {
        #region Members

        internal LayoutState margins;
        private static PdfDocumentMargins emptyMargins;

        #endregion


        #region Constructors

        /// <summary>
        /// Default PdfDocumentMargins constructor
        /// </summary>
        public PdfDocumentMargins()
        {
            int id = 12;
            try
            {
                margins = new LayoutState(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", id), ex.Message));
            }
        }

        /// <summary>
        /// PdfDocumentMargins constructor with same margin size for all sides
        /// </summary>
        /// <param name="all">The size of the margin for all sides</param>
        public PdfDocumentMargins(float all)
            : this(all, all, all, all)
        {
        }

        /// <summary>
        /// PdfDocumentMargins constructor 
        /// </summary>
        /// <param name="leftMargin">The size of left margin</param>
        /// <param name="rightMargin">The size of right margin</param>
        /// <param name="topMargin">The size of top margin</param>
        /// <param name="bottomMargin">The size of bottom margin</param>
        public PdfDocumentMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
        {
            int id = 15;
            try
            {
                margins = new LayoutState(leftMargin,
                    topMargin, rightMargin, bottomMargin);

            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", id), ex.Message));
            }
        }

        internal PdfDocumentMargins(LayoutState state)
        {
            margins = state;
        }

        #endregion


        #region Object properties

        /// <summary>
        /// Gets or sets the left margin size
        /// </summary>
        public float Left
        {
            get
            {
                return margins.ᜉ();
            }

            set
            {
                margins.ᜇ(value);
            }
        }

        /// <summary>
        /// Gets or sets the right margin size
        /// </summary>
        public float Right
        {
            get
            {
                return margins.ᜊ();
            }

            set
            {
                margins.ᜈ(value);
            }
        }

        /// <summary>
        /// Gets or sets the top margin size
        /// </summary>
        public float Top
        {
            get
            {
                return margins.ᜌ();
            }

            set
            {
                margins.ᜊ(value);
            }
        }

        /// <summary>
        /// Gets or sets the bottom margin size
        /// </summary>
        public float Bottom
        {
            get
            {
                return margins.ᜋ();
            }

            set
            {
                margins.ᜉ(value);
            }
        }

        /// <summary>
        /// Gets an empty PdfDocumentMargins with all margins sizes 0
        /// </summary>
        public static PdfDocumentMargins Empty
        {
            get
            {
                int id = 15;

                // create empty margins instance at first call
                if (emptyMargins == null)
                {
                    try
                    {
                        emptyMargins = new PdfDocumentMargins(LayoutState.ᜈ());
                    }
                    catch
                    {
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", id)));
                    }
                }

                return emptyMargins;
            }
        }

        #endregion
    }
}
