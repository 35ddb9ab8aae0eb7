namespace LanriVia
{
	internal class PlainBox : BoxElement
	{
		internal PlainBox(PdfContext context, PageLayout4 layout)
		{
			base.pageRef = context;
			base.container = layout;
			base.geometry = layout.PageGraphics;
		}
	}
}
