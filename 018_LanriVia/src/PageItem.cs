using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal abstract class PageItem : ElementVisitor
	{
		internal DrawContext canvas;

		internal bool isVisible;

		internal bool isEnabled;

		internal bool isReadOnly;

		private BlendKind blendMode;

		private ᜱ style;

		private az layout;

		private int opacity = 100;

		private PageColor padding = new PageColor(PdfPoint.ᜀ());

		private PageColor margin = new PageColor(PdfPoint.ᜀ());

		private RectangleF area = RectangleF.Empty;

		public az Layout
		{
			get
			{
				return this.layout;
			}
		}

		public PageColor Padding
		{
			get
			{
				return this.padding;
			}
		}

		public void SetPadding(PageColor value)
		{
			this.padding = value;
		}

		public PageColor Margin
		{
			get
			{
				return this.margin;
			}
		}

		public ᜱ Style
		{
			get
			{
				return this.style;
			}
		}

		public RectangleF Area
		{
			get
			{
				return this.area;
			}
		}

		public void SetArea(RectangleF value)
		{
			this.area = value;
		}

		internal PageItem()
		{
			int num = 12;
			this.layout = new az();
			try
			{
				this.canvas = DocumentContext.aje();
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		internal void Render(LayoutBase target)
		{
			this.canvas.ᦖ(this.Padding.brush);
			this.canvas.ᦚ(this.Margin.brush);
			DrawContext context = this.canvas;
			ᡈ fill = this.Style != null ? this.Style.ᜀ : null;
			context.ᥲ(fill);
			this.canvas.ᦂ(PdfEnumConverter.ᜀ(this.Layout.ᜆ));
			this.canvas.ᦀ(PdfEnumConverter.ᜀ(this.Layout.ᜅ));
			this.canvas.ᦔ(this.Layout.ᜄ);
			if (this.Layout.ᜇ != DashKind.ᜀ)
			{
				this.canvas.ᦄ(PdfObjectValue.ᜂ(PdfEnumConverter.ToDashStyle(this.Layout.ᜇ), this.Layout.ᜄ));
			}
			this.canvas.ᦤ(target.ᢨ(this.opacity, PdfEnumConverter.ToBlendMode(this.blendMode)));
		}
	}
}
