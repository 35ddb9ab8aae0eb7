using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal abstract class Element
	{
		internal PdfContext pageRef;

		internal LayoutBase geometry;

		public abstract ConversionRequest Accept(ElementVisitor visitor);

		public PdfContext PageRef
		{
			get
			{
				return this.pageRef;
			}
		}

		public RectangleF Bounds
		{
			get
			{
				try
				{
					return this.geometry.ame();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format("GetHtmlElementBoundingBox. Invalid position in DOM", new object[0]));
				}
			}
		}

		protected Element()
		{
		}
	}
}
