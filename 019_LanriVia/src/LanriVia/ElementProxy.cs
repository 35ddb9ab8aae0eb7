using System;
using System.Drawing;

namespace LanriVia
{
	internal class ElementProxy : PdfTemplate, IBaseStyle
	{
		private ElementWalker walker;

		private RepeatingCanvas canvas;

		private AnchorMode anchor = AnchorMode.None;

		public ElementProxy(ElementWalker walker, RectangleF bounds)
		{
			if (walker == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			this.walker = walker;
			this.canvas = this.walker.WrapRectangleBox(bounds) as RepeatingCanvas;
		}

		CanvasContent PdfTemplate.PageRenderer
		{
			get
			{
				return this.Id();
			}
		}

		PointF PdfTemplate.Location
		{
			get
			{
				return this.Location();
			}
			set
			{
				this.SetLocation(value);
			}
		}

		public CanvasContent Id()
		{
			return this.Layout().Layout();
		}

		public PointF Location()
		{
			return this.Layout().Location();
		}

		public void SetLocation(PointF value)
		{
			if (this.Layout().Location() != value)
			{
				this.Layout().Location(value);
			}
		}

		public SizeF Size()
		{
			return this.Layout().Size();
		}

		public void SetSize(SizeF value)
		{
			if (this.Layout().Size() != value)
			{
				this.Layout().Size(value);
			}
		}

		public RectangleF Bounds()
		{
			return this.Layout().Bounds();
		}

		public void SetBounds(RectangleF value)
		{
			if (this.Layout().Bounds() != value)
			{
				this.Layout().Bounds(value);
			}
		}

		public AnchorMode Anchor()
		{
			return this.anchor;
		}

		public void SetAnchor(AnchorMode value)
		{
			if (this.anchor != value)
			{
				this.anchor = value;
			}
		}

		internal RepeatingCanvas Layout()
		{
			return this.canvas;
		}
	}
}
