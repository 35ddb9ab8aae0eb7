using System;
using System.Runtime.InteropServices;

using System.Drawing;

using LanriVia;

#pragma warning disable 1591

namespace DradaVexPdf
{
	/// <summary>
	/// Used to encapsulate a color
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfColor
	{
		internal ColorValue colorValue;

		internal PdfColor(ColorValue c)
		{
			colorValue = c;
		}
        /// <summary>
		/// Initializes a new instance of the PdfColor class
		/// The color will be black
		/// </summary>
		public PdfColor()
		{
			try
			{
                colorValue = new ColorValue((byte)0, (byte)0, (byte)0);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 10)));
			}
		}

        /// <summary>
        /// Initializes a new instance of the PdfColor class
        /// </summary>
        /// <param name="color">Color</param>
        public PdfColor(Color color)
		{
			try
			{
				colorValue = new ColorValue(color);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 0)));
			}
		}

        /// <summary>
		/// Initializes a new instance of the PdfColor class
		/// </summary>
		/// <param name="red">The red component [0..255]</param>
		/// <param name="green">The green component [0..255]</param>
		/// <param name="blue">The blue component [0..255]</param>
		public PdfColor(byte red, byte green, byte blue)
		{
			try
			{
                colorValue = new ColorValue(red, green, blue);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 15)));
			}
		}

		/// <summary>
		/// Initializes a new instance of the PdfColor class
		/// </summary>
        /// <param name="alpha">The alpha component [0..255]</param>
		/// <param name="red">The red component [0..255]</param>
		/// <param name="green">The green component [0..255]</param>
		/// <param name="blue">The blue component [0..255]</param>
		public PdfColor(byte alpha, byte red, byte green, byte blue)
		{
			try
			{
                colorValue = new ColorValue(alpha, red, green, blue);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17)));
			}
		}

        /// <summary>
		/// Initializes a new instance of the PdfColor class
		/// </summary>
		/// <param name="cyan">The cyan component [0..1]</param>
		/// <param name="magenta">The magenta component [0..1]</param>
		/// <param name="yellow">The yellow component [0..1]</param>
		/// <param name="black">The black component [0..1]</param>
		public PdfColor(float cyan, float magenta, float yellow, float black)
		{
			try
			{
                colorValue = new ColorValue(cyan, magenta, yellow, black);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 2)));
			}
		}

        /// <summary>
		/// Gets or sets the alpha component of the color (opacity) [0..255]
		/// </summary>
		public byte Alpha
		{
			get { return colorValue.GetAlpha(); }
			set 
			{
				colorValue.SetAlpha(value);
			}
		}

        /// <summary>
		/// Gets or sets the red component of the color [0..255]
		/// </summary>
		public byte Red
		{
			get { return colorValue.GetRed(); }
			set 
			{
				colorValue.SetRed(value);
			}
		}

		/// <summary>
		/// Gets or sets the green component of the color [0..255]
		/// </summary>
		public byte Green
		{
			get { return colorValue.GetGreen(); }
			set 
			{
				colorValue.SetGreen(value);
			}
		}

		/// <summary>
		/// Gets or sets the blue component of the color [0..255]
		/// </summary>
		public byte Blue
		{
			get { return colorValue.GetBlue(); }
			set 
			{
				colorValue.SetBlue(value);
			}
		}

        /// <summary>
		/// Gets or sets the cyan component of the color [0..1]
		/// </summary>
		public float Cyan
		{
			get { return colorValue.GetCyan(); }
			set 
			{
				colorValue.SetCyan(value);
			}
		}

		/// <summary>
		/// Gets or sets the magenta component of the color [0..1]
		/// </summary>
		public float Magenta
		{
			get { return colorValue.GetMagenta(); }
			set 
			{
				colorValue.SetMagenta(value);
			}
		}

		/// <summary>
		/// Gets or sets the yellow component of the color [0..1]
		/// </summary>
		public float Yellow
		{
			get { return colorValue.GetYellow(); }
			set 
			{
				colorValue.SetYellow(value);
			}
		}

		/// <summary>
		/// Gets or sets the black component of the color [0..1]
		/// </summary>
		public float Black
		{
			get { return colorValue.GetBlack(); }
			set 
			{
				colorValue.SetBlack(value);
			}
		}

		/// <summary>
		/// A PdfColor can be implicitly created from a Color object
		/// </summary>
		/// <param name="color">Color</param>
		/// <returns>PdfColor object</returns>
        public static implicit operator PdfColor(Color color)
        {
            return new PdfColor(color);
        }

        /// <summary>
        /// A PdfColor can be implicitly cast to a Color object
        /// </summary>
        /// <param name="pdfColor">PdfColor object</param>
        /// <returns>Color</returns>
        public static implicit operator Color(PdfColor pdfColor)
        {		
			try
			{
				return ColorValue.ToColor(pdfColor.colorValue);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)));
			}
		}
	}
}
