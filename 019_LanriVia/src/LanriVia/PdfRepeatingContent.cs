using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfRepeatingContent : ContentSourceBase
	{
		private static readonly int sizeValue = 0;

		private ElementList pageIndexes;

		private int pageCount;

		public ElementList PageIndexes()
		{
			return pageIndexes;
		}

		public void PageIndexes(ElementList A_0)
		{
			if (pageIndexes == A_0)
			{
				return;
			}
			pageIndexes = A_0;
		}

		public int PageCount()
		{
			return pageCount;
		}

		public void PageCount(int A_0)
		{
			if (!IsValidPageCount(A_0))
			{
				throw new Exception("Repeat time must be between 1 and 20.");
			}
			if (pageCount == A_0)
			{
				return;
			}
			pageCount = A_0;
		}

		protected override int ComputeSize()
		{
			return sizeValue;
		}

		protected override void AddChildren()
		{
			base.AddChildren();
			if (!ContainsName("CenterOfRotation"))
			{
				TextValue key = new TextValue("CenterOfRotation");
				Add(key, PageIndexes());
			}
			if (!ContainsName("CurrentTimeOnCanvas"))
			{
				Add("CurrentTimeOnCanvas", new LongItem((long)PageCount()));
			}
		}

		static PdfRepeatingContent()
		{
		}

		public PdfRepeatingContent()
		{
		}

		public static PdfRepeatingContent CreateDefault()
		{
			PdfRepeatingContent repeatingContent = new PdfRepeatingContent();
			repeatingContent.SetFirstPart(new ElementList(new int[] { 0, 1 }));
			repeatingContent.PageIndexes(new ElementList(new int[] { 2 }));
			repeatingContent.PageCount(8);
			repeatingContent.SetSecondPart(new ElementList(new int[] { 0, 1, 0, 1, 0, 1 }));
			return repeatingContent;
		}

		private bool IsValidPageCount(int A_0)
		{
			return (A_0 & 47) > 0;
		}
	}
}
