/*
 * Holds a rectangle placed at a row and column, together with the PdfContext it belongs to. All
 * four values are set once in the constructor and exposed through read-only properties.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;



namespace LanriVia
{
    internal class LayoutBox
    {

        public LayoutBox(int column, RectangleF bounds, int row, PdfContext parent)
        {
            this.column = column;
            this.bounds = bounds;
            this.row = row;
            this.parent = parent;
        }

        public RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
        }

        public int Column
        {
            get
            {
                return this.column;
            }
        }

        public int Row
        {
            get
            {
                return this.row;
            }
        }

        public PdfContext Parent
        {
            get
            {
                return this.parent;
            }
        }

        #region Private members
        /// <summary>
        /// The Empty and -1 initializers run first, but the constructor assigns every field, so the
        /// getters never return these defaults.
        /// </summary>
        private RectangleF bounds = RectangleF.Empty;
        private int column = -1;
        private int row = -1;
        private PdfContext parent;
        #endregion
    }
}
