namespace LanriVia
{

	internal class PageRegionLayout : PageItem
	{
		private float left;
		private float top;
		private float width;
		private float height;

		public PageRegionLayout(float left, float top, float width, float height)
		{
			this.left = left;
			this.top = top;
			this.width = width;
			this.height = height;
		}

		internal override ConversionRequest Visit(Element element)
		{
			int messageId = 10;
			LayoutBase geometry = element.geometry;
			DrawContext context = this.canvas;
			this.Render(geometry);
			context.SetState(DrawState.Region);
			try
			{
				geometry.DrawRegion(this.left, this.top, this.width, this.height, context, this.Area());
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
			}
			int pageIndex = context.GetPageIndex();
			System.Drawing.RectangleF bounds = context.GetBounds();
			ContentElement content = element as ContentElement;
			if (content != null)
			{
				pageIndex = content.SourceIndex();
			}
			bounds = new System.Drawing.RectangleF(this.left, this.top, this.width, this.height);
			ContentElement source = null;
			if (content != null && pageIndex >= 0)
			{
				source = element.PageRef().Sources().GetSource(pageIndex);
			}
			return new ConversionRequest(pageIndex, source, bounds);
		}
	}

}
