using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a text object that can be drawn in a PDF document.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfText : PdfDrawableObject
	{
		private string text;
		private PdfFont font;
		private Font systemFont;
		private bool embedSystemFont;
		private float destX;
		private float destY;
		private bool cropping;
		private PdfTextHAlign horizontalAlign;
		private PdfTextVAlign verticalAlign;
		private PdfTextOrder order;
		private float charSpacing;
		private float wordSpacing;
		private float rotationAngle;
		private float destWidth = -1f;
		private float destHeight = -1f;
		private float lineSpacing = -1f;
		private float rise = -1f;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public PdfText()
			: base()
		{
            destX = 0;
			destY = 0;
			text = string.Empty;
			destWidth = -1f;
			destHeight = -1f;
            systemFont = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
		/// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
		/// <param name="text">text to draw</param>
		/// <param name="font">text font</param>
        public PdfText(float destX, float destY, string text, PdfFont font)
            : this(destX, destY, -1f, -1f, text, font)
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="text">text to draw</param>
        /// <param name="font">text font</param>
        public PdfText(float destX, float destY, string text, Font font)
            : this(destX, destY, -1f, -1f, text, font)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destWidth">destination text width in points; automatically wrap the text on multiple lines if necessary</param>
        /// <param name="text">text to draw</param>
        /// <param name="font">text font</param>
        public PdfText(float destX, float destY, float destWidth, string text, PdfFont font)
            : this(destX, destY, destWidth, -1f, text, font)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destWidth">destination text width in points; automatically wrap the text on multiple lines if necessary</param>
        /// <param name="text">text to draw</param>
        /// <param name="font">text font</param>
        public PdfText(float destX, float destY, float destWidth, string text, Font font)
            : this(destX, destY, destWidth, -1f, text, font)
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
		/// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destWidth">destination text width in points; automatically wrap the text on multiple lines if necessary</param>
        /// <param name="destHeight">destination text height in points; clips the text if height is less than text height</param>
		/// <param name="text">text to draw</param>
        /// <param name="font">text font</param>
        public PdfText(float destX, float destY, float destWidth, float destHeight, string text, PdfFont font)
		{
            this.destX = destX;
			this.destY = destY;
			this.text = text;
			this.destWidth = destWidth;
			this.destHeight = destHeight;
            this.font = font;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">horizontal destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destY">vertical destination position in points, relative to PDF canvas (document or page) rectangle</param>
        /// <param name="destWidth">destination text width in points; automatically wrap the text on multiple lines if necessary</param>
        /// <param name="destHeight">destination text height in points; clips the text if height is less than text height</param>
        /// <param name="text">text to draw</param>
        /// <param name="font">text font</param>
        public PdfText(float destX, float destY, float destWidth, float destHeight, string text, Font font)
        {
            this.destX = destX;
            this.destY = destY;
            this.text = text;
            this.destWidth = destWidth;
            this.destHeight = destHeight;
            systemFont = font;


			//check if text needs to be embedded
			if (text != null && text.Length > 0 
                 && System.Text.Encoding.UTF8.GetByteCount(text) != text.Length)
				embedSystemFont = true;
		}

		/// <summary>
		/// Gets or sets the string to draw
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Gets or sets the font used to draw the text
		/// </summary>
		public PdfFont TextFont
		{
            get { return font; }
            set { font = value; }
		}

        /// <summary>
        /// Gets or sets the system font used to draw the text
        /// </summary>
        public Font TextSystemFont
        {
            get { return systemFont; }
            set { systemFont = value; }
        }

        /// <summary>
        /// Sets the system font used to draw the text
        /// </summary>
        /// <param name="familyName">system font family name, for example "Arial"</param>
        /// <param name="sizePoints">font size in points</param>
        public void SetTextSystemFont(string familyName, float sizePoints)
        {
            systemFont = new Font(new System.Drawing.FontFamily(familyName), sizePoints, GraphicsUnit.Point);
        }

		/// <summary>
		/// Gets or sets the flag that specifies if to embed the system font used to draw the text
		/// </summary>
		public bool EmbedSystemFont
		{
            get { return embedSystemFont; }
            set { embedSystemFont = value; }
		}

		/// <summary>
		/// Gets or sets the horizontal destination position in points, relative to PDF canvas (document or page) rectangle; default value = 0
		/// </summary>
		public float DestX
		{
            get { return destX; }
            set { destX = value; }
		}

		/// <summary>
		/// Gets or sets the vertical destination position in points, relative to PDF canvas (document or page) rectangle; default value = 0
		/// </summary>
		public float DestY
		{
			get 
			{ 
				return destY; 
			}
			set 
			{
				destY = value;
			}
		}

		/// <summary>
		/// Gets or sets the the destination text width in points; the text is automatically wrapped on multiple lines if the text doesn't fit on a single line
        /// and this property has positive value
		/// </summary>
		public float DestWidth
		{
			get { return destWidth; }
			set { destWidth = value; }
		}

        /// <summary>
        /// Gets or sets the the destination text height in points; the text is clipped if needed when the text height is less than text height
        /// </summary>
        public float DestHeight
        {
            get { return destHeight; }
            set { destHeight = value; }
        }

		/// <summary>
		/// Gets or sets the horizontal align of the text
		/// </summary>
		public PdfTextHAlign HorizontalAlign
		{
			get { return horizontalAlign; }
			set { horizontalAlign = value; }
		}

		/// <summary>
        /// Gets or sets the vertical align of the text when DestHeight is set to a positive value
		/// </summary>
		public PdfTextVAlign VerticalAlign
		{
			get { return verticalAlign; }
			set { verticalAlign = value; }
		}

        /// <summary>
        /// Gets or sets the order of the text
        /// </summary>
        public PdfTextOrder Order
        {
            get { return order; }
            set { order = value; }
        }

		/// <summary>
		/// Gets or sets the text character spacing (tracking) in points, expanding or condensing the text horizontally; default value = 0
		/// </summary>
		public float CharSpacing
		{
			get { return charSpacing; }
			set { charSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the text word spacing (tracking) in points, expanding or condensing the text horizontally; applies to SPACE character; default value = 0
		/// </summary>
		public float WordSpacing
		{
			get { return wordSpacing; }
			set { wordSpacing = value; }
		}

		/// <summary>
        /// Gets or sets a scale factor to apply to the text font default line spacing
		/// </summary>
		public float LineSpacing
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}

		/// <summary>
		/// Gets or sets a positive value to raise the text or a negative value to lower the text relative to the baseline
		/// </summary>
		public float Rise
		{
			get { return rise; }
			set { rise = value; }
		}

		/// <summary>
        /// Gets or sets the rotation angle of this text in degrees; the rotation is considered around the origin point of the text which becomes
        /// the top and left corner of the text rectangle; default value = 0
		/// </summary>
		public float RotationAngle
		{
			get { return rotationAngle; }
			set { rotationAngle = value; }
		}

        /// <summary>
        /// Gets or sets a value that indicates if the text should be clipped at the right edge of the PDF page; the default value is false;
        /// the text is cut at the amount where it exceeds the page right side and can be continued on the next pages using two or more instances of this text
        /// </summary>
        public bool Cropping
        {
            get { return cropping; }
            set { cropping = value; }
        }

		#region PDF types implementation

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            // a font is required to draw the text
            if (systemFont == null && font == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString(" \u001f誧帡\uec74堋調攖舊蚢뤞ⴜ疟\uf211\udf5c槒", 8), new object[0]));

            BezierDrawer drawer = objectsContainer.Engine;
            TextFont textFont = null;

            if (systemFont != null)
            {
                try
                {
                    textFont = objectsContainer.ParentDocument.Fonts.CreateFont(systemFont, embedSystemFont).implementation;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString(" \u001f誧帡\uec74堋調攖舊蚢뤞ⴜ疟\uf211\udf5c槒", 8), new object[0]));
                }
            }
            else
            {
                textFont = font.implementation;
            }

            RenderContext context = renderer;
            Render(drawer);

            context.SetDrawFlags(cropping ? DrawFlags.Draw : DrawFlags.Draw | DrawFlags.Paginate);
            context.SetHorizontalAlign(PdfEnumConverter.ToInternalTextHAlign(HorizontalAlign));
            context.SetVerticalAlign(PdfEnumConverter.ToInternalTextVAlign(VerticalAlign));
            context.SetRightToLeft(order == PdfTextOrder.RightToLeft);
            context.SetCharSpacing(CharSpacing);
            context.SetWordSpacing(WordSpacing);
            context.SetLineSpacing(LineSpacing);
            context.SetRotationAngle(RotationAngle);
            context.SetRise(Rise);

            // when no width was given, the text takes the available width
            if (destWidth < 0f)
            {
                if (IsRotated || IsTranslated || IsScaled)
                    destWidth = float.MaxValue;
                else
                    destWidth = objectsContainer.DrawableRectangle.Width - destX;
            }

            try
            {
                if (destHeight < 0f)
                    drawer.DrawText(destX, destY, destWidth, text, textFont, context, ClipRectangle);
                else
                    drawer.DrawTextInRectangle(destX, destY, destWidth, destHeight, text, textFont, context, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString(" \u001f誧帡\uec74堋調攖舊蚢뤞ⴜ疟\uf211\udf5c槒", 8), new object[0]));
            }

            int pageIndex = context.GetLastPageIndex();
            PdfPage page = null;
            if (objectsContainer is PdfPage && context.GetLastPageIndex() >= 0)
                page = objectsContainer.ParentDocument.Pages[context.GetLastPageIndex()];

            return new PdfLayoutInfo(pageIndex, page, context.GetLastPageBounds());
        }

		#endregion
    }
}
