using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
  [ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFont
	{
		internal static PdfFont Create(TextFont textFont)
		{
			return new PdfFont
			{
				implementation = textFont
			};
		}
		private PdfFont()
		{
		}
		/// <summary>
		///           Gets or sets the size, in points, of the font
		///         </summary>
		public float Size
		{
			get
			{
				return implementation.GetSize();
			}
			set
			{
				implementation.SetSize(value);
			}
		}
		/// <summary>
		///           Gets or sets a boolean value specifying if the font has underline
		///         </summary>
		public bool Underline
		{
			get
			{
				return implementation.GetUnderline();
			}
			set
			{
				implementation.SetUnderline(value);
			}
		}
		/// <summary>
		///           Gets or sets a boolean value specifying if the font has strikeout
		///         </summary>
		public bool Strikeout
		{
			get
			{
				return implementation.GetStrikeout();
			}
			set
			{
				implementation.SetStrikeout(value);
			}
		}
		/// <summary>
		///           Measures the size of the specified text if this font is used
		///         </summary>
		/// <param name="text">text to measure</param>
		/// <returns>The size of the text if this font is used</returns>
		public SizeF MeasureText(string text)
		{
			SizeF result;
			try
			{
				result = implementation.MeasureText(text);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ɑङ୧၉༫᭭", 4), new object[0]));
			}
			return result;
		}
		internal TextFont implementation;
	}
	
	/// <summary>
	///         Allows setting the footer options including footer enable, height, background color, first page number, adjust page number, and layout a specified html snippet in the footer
	///       </summary>
  [ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfFooter
	{
		/// <summary>
		///           Gets or sets a value specifying if this footer is enabled
		///         </summary>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the background color of this footer, default value is Color.Empty which will make the footer transparent for background
		///         </summary>
		public Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				backgroundColor = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the height of this footer in points
		///         </summary>
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the page number to use for the first page in this footer
		///         </summary>
		public int FirstPageNumber
		{
			get
			{
				return firstPageIndex + 1;
			}
			set
			{
				firstPageIndex = value - 1;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying a temporal pages to add or remove to the pdf page count value used in the formula for the page number to take in account that some http converter may add some pages to the printed page
		///         </summary>
		public int AdjustPageCount
		{
			get
			{
				return adjustPageCount;
			}
			set
			{
				adjustPageCount = value;
			}
		}
		/// <summary>
		///           Adds a html snippet to this footer
		///         </summary>
		/// <param name="pdfObject">the html snippet object</param>
		public void Layout(PdfObject pdfObject)
		{
			pageObjects.Add(pdfObject);
		}
		private bool enabled;
		private Color backgroundColor = Color.Empty;
		private float height = 50f;
		internal ArrayList pageObjects = new ArrayList();
		private int firstPageIndex;
		private int adjustPageCount;
	}
	
	/// <summary>
	///         Allows setting the header options including header enable, height, background color, first page number, adjust page number, and layout a specified html snippet in the header
	///       </summary>
  [ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfHeader
	{
		/// <summary>
		///           Gets or sets a value specifying if this header is enabled
		///         </summary>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the background color of this header, default value is Color.Empty which will make the header transparent for background
		///         </summary>
		public Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				backgroundColor = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the height of this header in points
		///         </summary>
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying the page number to use for the first page in this header
		///         </summary>
		public int FirstPageNumber
		{
			get
			{
				return firstPageIndex + 1;
			}
			set
			{
				firstPageIndex = value - 1;
			}
		}
		/// <summary>
		///           Gets or sets a value specifying a temporal pages to add or remove to the pdf page count value used in the formula for the page number to take in account that some http converter may add some pages to the printed page
		///         </summary>
		public int AdjustPageCount
		{
			get
			{
				return adjustPageCount;
			}
			set
			{
				adjustPageCount = value;
			}
		}
		/// <summary>
		///           Adds a html snippet to this header
		///         </summary>
		/// <param name="pdfObject">the html snippet object</param>
		public void Layout(PdfObject pdfObject)
		{
			pageObjects.Add(pdfObject);
		}
		private bool enabled;
		private Color backgroundColor = Color.Empty;
		private float height = 50f;
		internal ArrayList pageObjects = new ArrayList();
		private int firstPageIndex;
		private int adjustPageCount;
	}
}
