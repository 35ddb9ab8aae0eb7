/*
 * Pairs a font file with a size and a style, all set once by the constructor and read-only
 * afterwards.
 */
using System.Drawing;
using System.Drawing.Imaging;




namespace LanriVia
{
	/// <summary>
	/// Font data
	/// </summary>
	internal class FontSpec
	{
        private FontFileData fontFile;
        /// <summary>
        /// Raw font data
        /// </summary>
        public FontFileData FontFile
		{
            get { return fontFile; }
		}

	    private System.Drawing.FontStyle style;
		/// <summary>
		/// Font style (ita, bold etc.)
		/// </summary>
        public System.Drawing.FontStyle Style
		{
            get { return style; }
		}

	    /// <summary>
	    /// The only constructor always overwrites the 10.0 initializer. A_1 is stored unchecked, so
	    /// zero or negative sizes are kept.
	    /// </summary>
	    private float size=10.0F;
		/// <summary>
		/// Font size
		/// </summary>
        public float Size
		{
            get { return size; }
		}

        public FontSpec(FontFileData A_0, float A_1, System.Drawing.FontStyle A_2)
		{
            fontFile = A_0;
            size = A_1;
            style = A_2;
		}
	}
}
