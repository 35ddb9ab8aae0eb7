using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents an RGB color or a CMYK color
	/// </summary>
	public class PdfColor
	{
		internal LanriVia.PdfColor2 Native;

		internal PdfColor(LanriVia.PdfColor2 hiqpdfPdfColor)
		{
			Native = hiqpdfPdfColor;
		}

		/// <summary>
		/// Creates a black color
		/// </summary>
		public PdfColor()
		{
			try
			{
			    Native = new LanriVia.PdfColor2(0, 0, 0);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			}
		}

        /// <summary>
        /// Creates an RGB color from a <see cref="System.Drawing.Color"/> structure
        /// </summary>
        /// <param name="color">The equivalent color</param>
        public PdfColor(Color color)
        {
			try
			{
		        Native = new LanriVia.PdfColor2(color);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			}
        }

        /// <summary>
        /// Creates an RGB color from the three RGB values
        /// </summary>
        /// <param name="red">The red component 0-255</param>
        /// <param name="green">The green component 0-255</param>
        /// <param name="blue">The blue component 0-255</param>
        public PdfColor(byte red, byte green, byte blue)
        {
			try
			{
				Native = new LanriVia.PdfColor2(red, green, blue);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
			}
        }

        /// <summary>
        /// Creates an ARGB color from the four ARGB values
        /// </summary>
        /// <param name="alpha">The alpha component 0-255</param>
        /// <param name="red">The red component 0-255</param>
        /// <param name="green">The green component 0-255</param>
        /// <param name="blue">The blue component 0-255</param>
        public PdfColor(byte alpha, byte red, byte green, byte blue)
        {
			try
			{
				Native = new LanriVia.PdfColor2(alpha, red, green, blue);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
			}
        }

        /// <summary>
        /// Creates a color from the four CMYK values
        /// </summary>
        /// <param name="cyan">The cyan component 0-1.0f</param>
        /// <param name="magenta">The magenta component 0-1.0f</param>
        /// <param name="yellow">The yellow component 0-1.0f</param>
        /// <param name="black">The black component 0-1.0f</param>
        public PdfColor(float cyan, float magenta, float yellow, float black)
        {
			try
			{
				Native = new LanriVia.PdfColor2(cyan, magenta, yellow, black);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
			}			
        }

        /// <summary>
        /// Gets or sets the alpha component of the color
        /// </summary>
        public byte Alpha
        {
            get
            {
				return Native.Alpha;
            }

            set
            {
				Native.Alpha = value;
            }
        }

        /// <summary>
        /// Gets or sets the red component of the color
        /// </summary>
        public byte Red
        {
            get
            {
				return Native.Red;
            }

            set
            {
				Native.Red = value;
            }
        }

        /// <summary>
        /// Gets or sets the green component of the color
        /// </summary>
        public byte Green
        {
            get
            {
				return Native.Green;
            }

            set
            {
				Native.Green = value;
            }
        }

        /// <summary>
        /// Gets or sets the blue component of the color
        /// </summary>
        public byte Blue
        {
            get
            {
				return Native.Blue;
            }

            set
            {
				Native.Blue = value;
            }
        }

        /// <summary>
        /// Gets or sets the cyan component of the color
        /// </summary>
        public float Cyan
        {
            get
            {
				return Native.Cyan;
            }

            set
            {
				Native.Cyan = value;
            }
        }

        /// <summary>
        /// Gets or sets the magenta component of the color
        /// </summary>
        public float Magenta
        {
            get
            {
				return Native.Magenta;
            }

            set
            {
				Native.Magenta = value;
            }
        }

        /// <summary>
        /// Gets or sets the yellow component of the color
        /// </summary>
        public float Yellow
        {
            get
            {
				return Native.Yellow;
            }

            set
            {
				Native.Yellow = value;
            }
        }

        /// <summary>
        /// Gets or sets the black component of the color
        /// </summary>
        public float Black
        {
            get
            {
				return Native.Black;
            }

            set
            {
				Native.Black = value;
            }
        }

		/// <summary>
		/// Converts a Color structure to a PdfColor class
		/// </summary>
		/// <param name="color">The Color structure to convert</param>
		/// <returns>The equivalent PdfColor object</returns>
        public static implicit operator PdfColor(Color color)
        {
			return new PdfColor(color);
        }

		/// <summary>
		/// Converts a PdfColor class to a Color structure
		/// </summary>
		/// <param name="pdfColor">The PdfColor object to convert</param>
		/// <returns>The equivalent Color structure</returns>
        public static implicit operator Color(PdfColor pdfColor)
        {
			Color color;
			try
			{
			    color = LanriVia.PdfColor2.ToColor(pdfColor.Native);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
			}

			return color;
        }
	}
}
