using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class CanvasElementCollection : CanvasElementCollectionBase
	{
		private static readonly int kind;

		private ElementList header;

		private ContentSourceBase pageNumber;

		private ElementList footer;

		[SpecialName]
		public ContentSourceBase GetPageNumber()
		{
			return pageNumber;
		}

		[SpecialName]
		public void SetPageNumber(ContentSourceBase value)
		{
			if (pageNumber != value)
			{
				pageNumber = value;
			}
		}

		[SpecialName]
		public ElementList GetHeader()
		{
			return header;
		}

		[SpecialName]
		public void SetHeader(ElementList value)
		{
			if (header != value)
			{
				header = value;
			}
		}

		[SpecialName]
		public ElementList GetFooter()
		{
			return footer;
		}

		[SpecialName]
		public void SetFooter(ElementList value)
		{
			if (value != footer)
			{
				footer = value;
			}
		}

		[SpecialName]
		protected override int GetKind()
		{
			return kind;
		}

		protected override void AddDefaultItems()
		{
			int key = 17;
			base.AddDefaultItems();
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)))
			{
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), GetHeader());
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)))
			{
				PageWrapper value = new PageWrapper(GetPageNumber());
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), value);
			}
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)))
			{
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), GetFooter());
			}
		}

		static CanvasElementCollection()
		{
			kind = 2;
		}
	}
}
