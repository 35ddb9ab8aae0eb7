using System;
using System.Drawing;
using System.Text;

using DradaVexPdf;

using LanriVia;

namespace LanriVia
{
	/// <summary>
	/// Class that encapsulates the PDF canvas objects and provides access to properties and document objects
	/// </summary>
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		private System.Drawing.RectangleF frame;

		private IPdfObject renderer;

		private ElementContent context;

		private LayoutSettings phase;

		private Mode alignment;

		private DrawSurface surface;

		private PdfContext layoutContext;

		private bool visible;

		private bool suspended;

		private static PdfColor2 blackFill;

		private PdfPageLayout2 documentContext;

		/// <summary>
		/// The inner area of the page, inside the margins, in points
		/// </summary>
		public System.Drawing.RectangleF ContentBounds
		{
			get
			{
				System.Drawing.PointF location = new System.Drawing.PointF(this.context.Left, this.context.Top);
				System.Drawing.SizeF size = new System.Drawing.SizeF(InnerWidth, InnerHeight);
				return new System.Drawing.RectangleF(location, size);
			}
		}

		public System.Drawing.RectangleF Frame
		{
			get
			{
				return frame;
			}
			set
			{
				if (frame != value)
				{
					frame = value;
				}
			}
		}

		public Mode Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				if (alignment != value)
				{
					alignment = value;
				}
			}
		}

		public LayoutSettings Phase
		{
			get
			{
				return phase;
			}
			set
			{
				if (phase != value)
				{
					phase = value;
				}
			}
		}

		public EntryListBase Metrics
		{
			get
			{
				return this.context.Metrics;
			}
		}

		protected float Left
		{
			get
			{
				return this.context.Left;
			}
		}

		protected float Top
		{
			get
			{
				return this.context.Top;
			}
		}

		protected float Bottom
		{
			get
			{
				return this.context.Bottom;
			}
		}

		protected float Height
		{
			get
			{
				System.Drawing.SizeF size = this.context.Size;
				return size.Height;
			}
		}

		protected internal float InnerHeight
		{
			get
			{
				return Height - (this.context.Top + this.context.Bottom);
			}
		}

		protected internal float InnerWidth
		{
			get
			{
				return Width - (this.context.Left + this.context.Right);
			}
		}

		protected float Width
		{
			get
			{
				System.Drawing.SizeF size = this.context.Size;
				return size.Width;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public bool Suspended
		{
			get
			{
				return suspended;
			}
			set
			{
				suspended = value;
			}
		}

		protected IPdfObject Renderer
		{
			get
			{
				return renderer;
			}
		}

		protected void SetRenderer(IPdfObject value)
		{
			if ((object)renderer != (object)value)
			{
				renderer = value;
			}
		}

		protected System.Text.StringBuilder PrimaryBuffer
		{
			get
			{
				return primaryBuffer;
			}
		}

		protected System.Text.StringBuilder SecondaryBuffer
		{
			get
			{
				return this.textBuilder;
			}
		}

		private bool HasSurface
		{
			get
			{
				return surface != null;
			}
		}

		internal ElementContent Canvas
		{
			get
			{
				return this.context;
			}
		}

		internal void AddPainted(PdfPageLayout2 handler)
		{
			PdfPageLayout2 current = this.documentContext;
			PdfPageLayout2 previous;
			do
			{
				previous = current;
				PdfPageLayout2 combined = (PdfPageLayout2)System.Delegate.Combine(previous, handler);
				current = System.Threading.Interlocked.CompareExchange<PdfPageLayout2>(ref this.documentContext, combined, previous);
			}
			while ((object)current != (object)previous);
		}

		internal void RemovePainted(PdfPageLayout2 handler)
		{
			PdfPageLayout2 current = this.documentContext;
			PdfPageLayout2 previous;
			do
			{
				previous = current;
				PdfPageLayout2 remaining = (PdfPageLayout2)System.Delegate.Remove(previous, handler);
				current = System.Threading.Interlocked.CompareExchange<PdfPageLayout2>(ref this.documentContext, remaining, previous);
			}
			while ((object)current != (object)previous);
		}

        private System.Text.StringBuilder primaryBuffer = new System.Text.StringBuilder();

        private System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();

        /// <summary>
        /// Constructs a new instance of the PDF canvas with the supplied repeating canvas container.
        /// </summary>
        /// <param name="container">the repeating canvas container</param>
        private RepeatingCanvasRenderer(PdfContext container)
            : base()
        {
            if (container == null)
            {
                throw new System.Exception("Repeating canvas container cannot be null");
            }
            layoutContext = container;
            phase = LayoutSettings.Point;
        }

        /// <summary>
        /// Constructs a new instance of the PDF canvas that targets the supplied PDF document with the supplied repeating canvas container
        /// </summary>
        /// <param name="container">the repeating canvas container</param>
        /// <param name="document">the document content the canvas draws into</param>
        internal RepeatingCanvasRenderer(PdfContext container, ElementContent document)
            : this(container)
        {
            if (document == null)
            {
                throw new System.Exception("Document cannot be null");
            }
            this.context = document;
            Alignment = Mode.Normal2;
        }

		///////////////////////////
		// Global image functions//
        ///////////////////////////
		
		/// <summary>
		/// Reads the image from the specified file path and measures it
		/// </summary>
		/// <param name="filePath">the path of the file to read the image from</param>
		/// <param name="mode">the placement mode used to measure the image</param>
		/// <returns>the size of the image, in points</returns>
        public System.Drawing.SizeF MeasureImageFile(string filePath, firstPageOnly mode)
        {
            // verify the filePath parameter
            if (filePath == null || filePath == String.Empty)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }
            return MeasureImage(System.Drawing.Image.FromFile(filePath), mode);
        }

        /// <summary>
        /// Measures a copy of the specified .NET Image
        /// </summary>
        /// <param name="img">the .NET Image to be measured</param>
        /// <param name="mode">the placement mode used to measure the image</param>
        /// <returns>the size of the image, in points</returns>
        public System.Drawing.SizeF MeasureImage(System.Drawing.Image img, firstPageOnly mode)
        {
            // verify the img parameter
            if (img == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            return MeasureDocument((ElementFactory2.Create(img.Clone() as System.Drawing.Image)), mode);
        }

        /// <summary>
        /// Measures the specified element in the indicated placement mode
        /// </summary>
        /// <param name="element">the element to be measured</param>
        /// <param name="mode">the placement mode</param>
        /// <returns>the size of the element, in points, or an empty size for an unknown mode</returns>
		public System.Drawing.SizeF MeasureDocument(FrameSequence element, firstPageOnly mode)
		{
			if (element == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			System.Drawing.SizeF val = System.Drawing.SizeF.Empty;
			switch (mode)
			{
				case firstPageOnly.Measured:
					val = this.MeasureElement(element);
					break;
				case firstPageOnly.Centered:
					val = this.CenterElement(element);
					break;
				case firstPageOnly.AtOrigin:
					val = this.PlaceAtOrigin(element);
					break;
			}
			return val;
        }

        /// <summary>
        /// Draws the supplied text in gray, rotated and stretched across the inner area of the page
        /// </summary>
        /// <param name="text">the text to be added</param>
        /// <param name="font">the font of the text</param>
        /// <returns>the size of the inner area of the page, in points</returns>
        public System.Drawing.SizeF DrawRotatedWatermark(string text, TextFont font)
        {
            if (text == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            if (font == null)
            {
		        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            System.Drawing.PointF pos = new System.Drawing.PointF(0.0f, 0.0f);
            System.Drawing.SizeF textSize = MeasureTextLines(text, font, null);
            float width = InnerWidth;
            float height = InnerHeight;
            float diagonal = (float)System.Math.Sqrt((double)(width * width + height * height));
            float scale = diagonal / textSize.Width;
            float angle = (float)(-PdfUtilities.ToDegrees((float)System.Math.Acos((double)(width / diagonal))));
            font.SetSize(24.0f);

            RenderContext renderContext = this.layoutContext.CreateRenderContext();


            renderContext.SetColor(PdfColor2.FromColor(System.Drawing.Color.Gray));
            renderContext.SetRotation(angle);
            renderContext.SetScale(scale, 1.0f);
            this.WriteStyledText(pos, text, font, renderContext);
            return new System.Drawing.SizeF(width, height);
        }
    }
}
