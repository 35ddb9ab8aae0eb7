using System;
using System.Collections;

namespace LanriVia
{
	internal class ShapeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is LineItem) || !(y is LineItem))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ಓඑ\ud95fꑁ蹃鱅颇ꩉ鹋ꭍ㭏萑융毕퉕隗뽙牛䅝筟繡탣ט", 3));
			}
			LineItem first = (LineItem)x;
			LineItem second = (LineItem)y;
			if (first.Y != second.Y)
			{
				return Math.Sign(first.Y - second.Y);
			}
			bool firstStyled = first is StyledShape;
			bool secondStyled = second is StyledShape;
			if (firstStyled && !secondStyled)
			{
				return -1;
			}
			if (!firstStyled && secondStyled)
			{
				return 1;
			}
			if (firstStyled && secondStyled)
			{
				return first == second ? 0 : -1;
			}
			if (first.Height == second.Height)
			{
				return first == second ? 0 : -1;
			}
			return Math.Sign(-(first.Height - second.Height));
		}
	}
}
