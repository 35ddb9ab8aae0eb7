namespace LanriVia
{
	internal class GroupBox : BoxElement
	{
		internal GroupBox(PdfContext context, PageLayout4 layout)
		{
			base.pageRef = context;
			base.container = layout;
			base.geometry = layout.PageGraphics;
		}
	}
}
