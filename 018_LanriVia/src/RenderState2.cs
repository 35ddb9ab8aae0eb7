using System.Collections;
using System.Drawing;

namespace LanriVia
{
    internal class RenderState2 
    {
        #region Fields

        private bool isVisible;
        private int depth = -1;
        private bool isLocked = true;
        private string fontName;
        private string label;
        private string caption;
        private int offset;
        private bool isActive = true;
        private bool isEditable = true;
        private bool isHighlighted;
        private int opacity;
        private Color fillColor = Color.Empty;

        internal Hashtable nameTable;
        internal Hashtable cache;
        internal int selectedIndex = -1;
        internal int pageNumber;

        #endregion


        #region Constructors

        // constructor
        internal RenderState2()
        {
            int crypt_number = 5;

            this.depth = -1;
            this.isLocked = true;
            this.fontName = DradaVexPdf.PdfDocumentControl.DecryptString("AJCKtkHRGFvshGEBRLvntYpGCC8soXCj1J4Umj6DcM0sNr8kI6f/L8LshO1QrTMIG800S6hz1xJyvlFxZWCr/SiSA+3Xk5aZNomw5hhy4tUPkts7eLDyPLdGGEOT/hmuGBK3vf+veXAE4dhfWJa/32/AHDOsB9uYXSgWLW+J8EbCb3xSJ3O3QHmnK/JLDFAfLKhIDNLUGz52ig2nkBDK0YwzN/w7r3IvO3jugmc98Fa7Voy/O5Xxai+MWKz7ju4SZhMxgac0L0tO7+JprLIv9Uw==", crypt_number);
            this.label = string.Empty;
            this.caption = string.Empty;
            this.isActive = true;
            this.isEditable = true;
            nameTable = new Hashtable();
            cache = new Hashtable();
            selectedIndex = -1;
            fillColor = Color.Empty;
            nameTable.Add(1, this.fontName);
            nameTable.Add(2, this.fontName);
            nameTable.Add(3, this.fontName);
            nameTable.Add(4, this.fontName);
            nameTable.Add(5, this.fontName);
            nameTable.Add(6, this.fontName);
            cache.Add(1, this.fontName);
            cache.Add(2, this.fontName);
            cache.Add(3, this.fontName);
            cache.Add(4, this.fontName);
            cache.Add(5, this.fontName);
            cache.Add(6, this.fontName);

        }

        #endregion


        #region Public properties
        public bool IsVisible
        {
            get { return isVisible; }
        }

        public int Depth
        {
            get { return this.depth; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
        }

        public string FontName
        {
            get { return fontName; }
        }

        public string Label
        {
            get { return this.label; }
        }

        public string Caption
        {
            get { return this.caption; }
        }

        public int Offset
        {
            get { return this.offset; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
        }

        public bool IsEditable
        {
            get { return this.isEditable; }
        }

        public bool IsHighlighted
        {
            get { return this.isHighlighted; }
        }

        public int Opacity
        {
            get { return opacity; }
        }

        public Color FillColor
        {
            get { return fillColor; }
        }

        #endregion
    }
}
