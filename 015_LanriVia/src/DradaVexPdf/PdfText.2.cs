using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	using LanriVia;

    /// <summary>
    /// Represents a text in a PDF document that can receive a text content and formatting info
    /// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfText : PdfDrawableObject
    {
		private string text;
        private PdfFont textFont;
        private System.Drawing.Font textSystemFont;
        private bool embedSystemFont;
		private float destX;
		private float destY;
		private float destWidth = -1f;
		private float destHeight = -1f;
		private bool cropping;
        private PdfTextHAlign horizontalAlign;
        private PdfTextVAlign verticalAlign;
		private PdfTextOrder order;
		private float charSpacing;
		private float wordSpacing;
		private float lineSpacing = -1f;
		private float rotationAngle;
		private float rise = -1f;

        /// <summary>
        /// Constructs an empty PdfText
        /// </summary>
        public PdfText()
		{
			destX = 0.0f;
			destY = 0.0f;
			text = string.Empty;
			destWidth = -1;
			destHeight = -1;
			textSystemFont = null;
        }

		/// <summary>
        /// Constructs a PdfText from a PDF text font; the destination width and height of the text will be calculated automatically
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="text">the text to be drawn</param>
		/// <param name="font">the PDF font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, string text, PdfFont font)
            : this(destX, destY, -1.0f, -1.0f, text, font)
        {
		}


		/// <summary>
        /// Constructs a PdfText from a system font; the destination width and height of the text will be calculated automatically
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="text">the text to be drawn</param>
		/// <param name="font">the system font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, string text, Font font)
            : this(destX, destY, -1.0f, -1.0f, text, font)
        {
        }


		/// <summary>
        /// Constructs a PdfText from a PDF text font
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="destWidth">the destination width in document's user unit of the text</param>
        /// <param name="text">the text to be drawn</param>
		/// <param name="font">the PDF font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, float destWidth, string text, PdfFont font)
            : this(destX, destY, destWidth, -1.0f, text, font)
        {
		}


		/// <summary>
        /// Constructs a PdfText from a system font
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="destWidth">the destination width in document's user unit of the text</param>
        /// <param name="text">the text to be drawn</param>
		/// <param name="font">the system font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, float destWidth, string text, Font font)
            : this(destX, destY, destWidth, -1.0f, text, font)
        {
        }


		/// <summary>
        /// Constructs  a PdfText from a PDF text font
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="destWidth">the destination width in document's user unit of the text</param>
        /// <param name="destHeight">the destination height in document's user unit of the text</param>
        /// <param name="text">the text to be drawn</param>
        /// <param name="font">the PDF font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, float destWidth, float destHeight, string text,
            PdfFont font)
        {
            this.destX = destX;
            this.destY = destY;
            this.text = text;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            textFont = font;
        }


		/// <summary>
        /// Constructs a PdfText from a system font
        /// </summary>
        /// <param name="destX">the destination X in document's user unit where to draw the text</param>
        /// <param name="destY">the destination Y in document's user unit where to draw the text</param>
        /// <param name="destWidth">the destination width in document's user unit of the text</param>
        /// <param name="destHeight">the destination height in document's user unit of the text</param>
        /// <param name="text">the text to be drawn</param>
        /// <param name="font">the system font object to be used for drawing the text</param>
        public PdfText(float destX, float destY, float destWidth, float destHeight, string text,
            Font font)
        {
            this.destX = destX;
            this.destY = destY;
            this.text = text;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            textSystemFont = font;

            // embed the system font if the string contains Unicode chars
            if (text != null && text.Length > 0)
            {
                embedSystemFont = System.Text.Encoding.UTF8.GetByteCount(text) != text.Length;
            }
        }

		/// <summary>
        /// The text to be drawn
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

		/// <summary>
        /// The PDF font object used to draw the text when no system font object is set
        /// </summary>
        public PdfFont TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }


		/// <summary>
        /// The system font object used to draw the text
        /// </summary>
        public Font TextSystemFont
        {
            get { return textSystemFont; }
            set { textSystemFont = value; }
        }

        /// <summary>
        /// Sets the system font that is used to draw the text
        /// </summary>
        /// <param name="familyName">system font name</param>
        /// <param name="sizePoints">size in points</param>
        public void SetTextSystemFont(string familyName, float sizePoints)
        {
            textSystemFont = new System.Drawing.Font(new System.Drawing.FontFamily(familyName), sizePoints,
                System.Drawing.GraphicsUnit.Point);
        }


		/// <summary>
        /// Indicates if a system font object is embedded in the PDF file
        /// </summary>
        public bool EmbedSystemFont
        {
            get { return embedSystemFont; }
            set { embedSystemFont = value; }
        }

		/// <summary>
        /// The destination X in document's user unit where to draw the text
        /// </summary>
        public float DestX
        {
            get { return destX; }
            set { destX = value; }
        }

		/// <summary>
        /// The destination Y in document's user unit where to draw the text
        /// </summary>
        public float DestY
        {
            get { return destY; }
            set { destY = value; }
        }

		/// <summary>
        /// The destination width in document's user unit of the text
        /// </summary>
        public float DestWidth
        {
            get { return destWidth; }
            set { destWidth = value; }
        }

		/// <summary>
        /// The destination height in document's user unit of the text
        /// </summary>
        public float DestHeight
        {
            get { return destHeight; }
            set { destHeight = value; }
        }

		/// <summary>
        /// The horizontal alignment of the text in its destination rectangle
        /// </summary>
        public PdfTextHAlign HorizontalAlign
        {
            get { return horizontalAlign; }
            set { horizontalAlign = value; }
        }

		/// <summary>
        /// The vertical alignment of the text in its destination rectangle
        /// </summary>
        public PdfTextVAlign VerticalAlign
        {
            get { return verticalAlign; }
            set { verticalAlign = value; }
        }

		/// <summary>
        /// The order of drawing for the glyphs of the text string
        /// </summary>
        public PdfTextOrder Order
        {
			get { return order; }
			set { order = value; }
        }

		/// <summary>
        /// Specifies the character space value in user units.
        /// </summary>
        public float CharSpacing
        {
            get { return charSpacing; }
            set { charSpacing = value; }
        }

		/// <summary>
        /// Specifies the word space in user units.
        /// </summary>
        public float WordSpacing
        {
            get { return wordSpacing; }
            set { wordSpacing = value; }
        }

		/// <summary>
        /// The line spacing in user units
        /// </summary>
        public float LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }

		/// <summary>
        /// Specifies the vertical offset in user units from the baseline
        /// </summary>
        public float Rise 
        {
            get { return rise; }
            set { rise = value; }
        }

		/// <summary>
        /// Specifies the text rotation angle in degrees
        /// </summary>
        public float RotationAngle
        {
            get { return rotationAngle; }
            set { rotationAngle = value; }
        }

		/// <summary>
        /// Indicate if the text should be cropped when it doesn't fit in its destination rectangle
        /// </summary>
		public bool Cropping
        {
            get { return cropping; }
            set { cropping = value; }
        }

        /// <summary>
        /// Lays out the object in its parent object; computes the laid out rectangle
        /// </summary>
        /// <param name="objectsContainer">the parent object</param>
        /// <returns>PdfLayoutInfo structure that specifies the laid out rectangle</returns>
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            if (textSystemFont == null && textFont == null)
                throw new DradaVexPdfException("Cannot create system font in fonts collection; " +
                    "perhaps TTF has more than 65535 glyphs");

            ICanvasLayout canvasLayout = objectsContainer.ᜁ;
            StyleInfo textStyle = null;

            if (textSystemFont == null)
            {
                textStyle = textFont.bvf;
            }
            else
            {
                // create system font in font collection
                try
                {
                    textStyle = objectsContainer.ParentDocument.Fonts.CreateFont(textSystemFont, embedSystemFont).bvf;
                }
                catch
                {
                    throw new DradaVexPdfException("Cannot create system font in fonts collection; " +
                        "perhaps TTF has more than 65535 glyphs");
                }
            }

            IRenderContext renderContext = Graphics;
            ApplyGraphicsState(canvasLayout);

            renderContext.ᤄ(cropping ? DrawingOptions.Crop : DrawingOptions.Wrap);
            renderContext.ᤒ(PdfEnumMapper.ToTextHAlignCode(HorizontalAlign));
            renderContext.ᤔ(PdfEnumMapper.ToTextVAlignCode(VerticalAlign));
            renderContext.rc(order == PdfTextOrder.RightToLeft);
            renderContext.rr(CharSpacing);
            renderContext.rp(WordSpacing);
            renderContext.ᤞ(LineSpacing);
            renderContext.sl(RotationAngle);
            renderContext.rn(Rise);

            // handle auto width
            if (destWidth < 0)
            {
                if (IsRotated || IsTranslated || IsScaled)
                    destWidth = float.MaxValue;
                else
                    destWidth = objectsContainer.DrawableRectangle.Width - destX;
            }

            try
            {
                if (destHeight < 0)
                    canvasLayout.pp(destX, destY, destWidth, text, textStyle, renderContext, ClipRectangle);
                else
                    canvasLayout.pl(destX, destY, destWidth, destHeight, text, textStyle, renderContext, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException("Cannot create system font in fonts collection; " +
                    "perhaps TTF has more than 65535 glyphs");
            }

            int lastPageIndex = renderContext.ᣑ();
            PdfPage lastPage = null;
            if (objectsContainer is PdfPage && renderContext.ᣑ() >= 0)
                lastPage = objectsContainer.ParentDocument.Pages[renderContext.ᣑ()];

            return new PdfLayoutInfo(lastPageIndex, lastPage, renderContext.ᣓ());
	}
}
}
