using System;
using System.Text;
using System.Drawing;

using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a text that is drawn in a PDF document
	/// </summary>
	public class PdfText: PdfDrawableObject
	{
		#region Fields

		// the text
		private string text;

		// the PDF font used to draw text
		private PdfFont textFont;
		// the text font
		private Font textSystemFont;
		// embed system font in the generated PDF file
		private bool embedSystemFont;

		// location where to draw the text
		private float destX;
		private float destY;

		// dest width and height
		private float destWidth = -1;
		private float destHeight = -1;

		// whether to auto crop the text if not fitting text rectangle 
		private bool cropping;

		// horizontal text alignment  
		private PdfTextHAlign hAlign;
		// vertical text alignment  
		private PdfTextVAlign vAlign;

		// text drawing order
		private PdfTextOrder order;

		// character spacing
		private float charSpacing;
		// word spacing
		private float wordSpacing;
		// text line spacing
		private float lineSpacing = -1;
		// text rise
		private float rise = -1;
		// rotation angle
		private float rotationAngle;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a text
		/// </summary>
		public PdfText()
		{
			destX = 0;
			destY = 0;
			text = String.Empty;
			destWidth = -1;
			destHeight = -1;
			textSystemFont = null;
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">PDF font to draw the text</param>
		public PdfText(float destX, float destY, String text, PdfFont font)
			: this(destX, destY, -1, -1, text, font)
		{
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">System font to draw the text</param>
		public PdfText(float destX, float destY, String text, Font font)
			: this(destX, destY, -1, -1, text, font)
		{
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="destWidth">Dest width of the rectangle used to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">PDF font to draw the text</param>
		public PdfText(float destX, float destY, float destWidth, String text, PdfFont font)
			: this(destX, destY, destWidth, -1, text, font)
		{
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="destWidth">Dest width of the rectangle used to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">System font to draw the text</param>
		public PdfText(float destX, float destY, float destWidth, String text, Font font)
			 : this(destX, destY, destWidth, -1, text, font)
		{
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="destWidth">Dest width of the rectangle used to draw the text</param>
		/// <param name="destHeight">Dest height of the rectangle used to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">PDF font to draw the text</param>
		public PdfText(float destX, float destY, float destWidth, float destHeight, String text, PdfFont font)
		{
			this.destX = destX;
			this.destY = destY;
			this.text = text;
			this.destWidth = destWidth;
			this.destHeight = destHeight;
			this.textFont = font;
		}

		/// <summary>
		/// Creates a text having the dest and character and word space parameters set
		/// </summary>
		/// <param name="destX">X coordinate to draw the text</param>
		/// <param name="destY">Y coordinate to draw the text</param>
		/// <param name="destWidth">Dest width of the rectangle used to draw the text</param>
		/// <param name="destHeight">Dest height of the rectangle used to draw the text</param>
		/// <param name="text">The text to draw</param>
		/// <param name="font">System font to draw the text</param>
		public PdfText(float destX, float destY, float destWidth, float destHeight, String text, Font font)
		{
			this.destX = destX;
			this.destY = destY;
			this.text = text;
			this.destWidth = destWidth;
			this.destHeight = destHeight;
			this.textSystemFont = font;

			if (text != null && text.Length > 0)
				embedSystemFont = Encoding.UTF8.GetByteCount(text) != text.Length;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the text
		/// </summary>
		public string Text
		{
			get
			{ return text; }
			set
			{ text = value; }
		}

		/// <summary>
		/// Gets or sets the PDF font to draw the text
		/// </summary>
		public PdfFont TextFont
		{
			get
			{ return textFont; }
			set
			{ textFont = value; }
		}

		/// <summary>
		/// Gets or sets the text font
		/// </summary>
		public Font TextSystemFont
		{
			get
			{ return textSystemFont; }
			set
			{ textSystemFont = value; }
		}

		/// <summary>
		/// Sets the system text font by specifying the font name and the font size in points
		/// </summary>
		/// <param name="familyName">System font family name</param>
		/// <param name="sizePoints">Font size in points</param>
		public void SetTextSystemFont(string familyName, float sizePoints)
		{
			textSystemFont = new Font(new FontFamily(familyName), sizePoints, GraphicsUnit.Point);
		}

		/// <summary>
		/// Gets or sets whether to embed the system font in the generated PDF file. If a system font is set for the text,
		/// a PDF font is created from the text font by default. Embedding the font in the generated PDF file will make the text
		/// being exactly the same as in a HTML document when viewing or printing the PDF, but the PDF file size will also increase.
		/// </summary>
		public bool EmbedSystemFont
		{
			get
			{ return embedSystemFont; }
			set
			{ embedSystemFont = value; }
		}

		/// <summary>
		/// Gets or sets the X coordinate to draw the text at
		/// </summary>
		public float DestX
		{
			get
			{ return destX; }
			set
			{ destX = value; }
		}

		/// <summary>
		/// Gets or sets the Y coordinate to draw the text at
		/// </summary>
		public float DestY
		{
			get
			{ return destY; }
			set
			{ destY = value; }
		}

		/// <summary>
		/// Gets or sets the width to draw the text at
		/// </summary>
		public float DestWidth
		{
			get
			{ return destWidth; }
			set
			{ destWidth = value; }
		}

		/// <summary>
		/// Gets or sets the height to draw the text at
		/// </summary>
		public float DestHeight
		{
			get
			{ return destHeight; }
			set
			{ destHeight = value; }
		}

		/// <summary>
		/// Gets or sets the horizontal align to use when drawing the text in the destination rectangle
		/// </summary>
		public PdfTextHAlign HorizontalAlign
		{
			get
			{ return hAlign; }
			set
			{ hAlign = value; }
		}

		/// <summary>
		/// Gets or sets the vertical align to use when drawing the text in the destination rectangle
		/// </summary>
		public PdfTextVAlign VerticalAlign
		{
			get
			{ return vAlign; }
			set
			{ vAlign = value; }
		}

		/// <summary>
		/// Gets or sets the drawing order for text lines. This property can be set to Arabic or Hebrew text to make it Right To Left.
		/// </summary>
		public PdfTextOrder Order
		{
			get
			{ return order; }
			set
			{ order = value; }
		}

		/// <summary>
		/// Gets or sets the character spacing which is used by the viewer when drawing successive characters
		/// </summary>
		public float CharSpacing
		{
			get
			{ return charSpacing; }
			set
			{ charSpacing = value; }
		}

		/// <summary>
		/// Gets or sets text word spacing which is used by the viewer when drawing space characters
		/// </summary>
		public float WordSpacing
		{
			get
			{ return wordSpacing; }
			set
			{ wordSpacing = value; }
		}

		/// <summary>
		/// Gets or sets text line spacing
		/// </summary>
		public float LineSpacing
		{
			get
			{ return lineSpacing; }
			set
			{ lineSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the text rise which is the distance to move the base line up or down
		/// </summary>
		public float Rise
		{
			get
			{ return rise; }
			set
			{ rise = value; }
		}

		/// <summary>
		/// Gets or sets the text rotation angle in degrees
		/// </summary>
		public float RotationAngle
		{
			get
			{ return rotationAngle; }
			set
			{ rotationAngle = value; }
		}

		/// <summary>
		/// Gets or sets whether to auto crop the text if not fitting text rectangle
		/// </summary>
		public bool Cropping
		{
			get
			{ return cropping; }
			set
			{ cropping = value; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Lays out the PDF drawable object and returns its size and position on the current page and on subsequent new created pages
		/// </summary>
		/// <param name="objectsContainer">The objects' container where the object is drawn</param>
		/// <returns>PdfLayoutInfo specifies object size and position on the current page and on subsequent new pages</returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			if (textSystemFont == null && textFont == null)
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), Array.Empty<object>()));

			CanvasContent canvasContent = objectsContainer.nativeCanvas;
			FontHandle fontHandle = null;

			if (textSystemFont != null)
			{
				try
				{
					fontHandle = objectsContainer.ParentDocument.Fonts.CreateFont(textSystemFont, embedSystemFont).NativeFont;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), Array.Empty<object>()));
				}
			}
			else
				fontHandle = textFont.NativeFont;

			RenderContext textContext = graphicsState;
			ApplyStyle(canvasContent);

			textContext.SetStroke(cropping ? RenderMode.Cropped : RenderMode.Wrapped);

			textContext.SetAnchorPoint(PdfEnumConverter.ToInternalTextHAlign(HorizontalAlign));
			textContext.SetJustify(PdfEnumConverter.ToInternalTextVAlign(VerticalAlign));
			textContext.SetIsEditable(order == PdfTextOrder.RightToLeft);

			textContext.SetOffset(CharSpacing);
			textContext.SetInset(WordSpacing);
			textContext.SetGap(LineSpacing);
			textContext.SetScale(RotationAngle);
			textContext.SetRatio(Rise);

			if (destWidth < 0)
			{
				if (rotated || translated || scaled)
					destWidth = float.MaxValue;
				else
				{
					RectangleF pageDrawRect = objectsContainer.DrawableRectangle;
					destWidth = pageDrawRect.Width - destX;
				}
			}

			try
			{
				if (destHeight < 0)
					canvasContent.DrawStringWithMeasuredHeight(destX, destY, destWidth, text, fontHandle, textContext, ClipRectangle);
				else
					canvasContent.DrawStringInClipRect(destX, destY, destWidth, destHeight, text, fontHandle, textContext, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), Array.Empty<object>()));
			}

			int pageIndex = textContext.GetCurrentPage();

			PdfPage page = null;
			if (objectsContainer is PdfPage && textContext.GetCurrentPage() >= 0)
				page = objectsContainer.ParentDocument.Pages[textContext.GetCurrentPage()];

			return new PdfLayoutInfo(pageIndex, page, textContext.GetPageBounds());
		}

		#endregion
	}
}
