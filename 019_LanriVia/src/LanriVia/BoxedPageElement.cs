using System;
using System.Drawing;

namespace LanriVia
{
	internal class BoxedPageElement : RepeatingCanvasElement2, IBaseProperties
	{
		public NativeDestination Destination()
		{
			return this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)] as PageDestination;
		}

		public void SetCanvas(NativeDestination destination)
		{
			if (!ReferenceEquals(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)] as PageDestination, destination))
			{
				this.AddItem(destination);
			}
		}

		public BoxedPageElement(CanvasContext context, RectangleF bounds, NativeDestination destination) : base(context, bounds)
		{
			if (destination == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			this.SetCanvas(destination);
		}

		public override AnnotationKind Placement()
		{
			return AnnotationKind.Link;
		}
	}
}
