using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class LinkAnnotation : PdfAnnotation, IAnnotationLink, IActionHolder
	{
		[SpecialName]
		public PageTarget GetTarget()
		{
			return jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("1140111579111141130", 2)) as PdfPage2;
		}

		[SpecialName]
		public void SetTarget(PageTarget A_0)
		{
			if (jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("142131", 0)) as PdfPage2 != A_0)
			{
				ᜰ(A_0);
			}
		}

		public LinkAnnotation(IElementKey A_0, RectangleF A_1, PageTarget A_2)
			: base(A_0, A_1)
		{
			if (A_2 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("⡺⡸个⑾⑾⡺⡸个ⓣ⡾Ⓐ⡰Ⓑ⡺Ⱑ", 13));
			}
			SetTarget(A_2);
		}

		[SpecialName]
		public override PdfAnnotationKind GetAnnotationType()
		{
			return PdfAnnotationKind.Link;
		}
	}
}
