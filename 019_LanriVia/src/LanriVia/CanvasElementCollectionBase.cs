using System;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal abstract class CanvasElementCollectionBase : PdfDictionary
	{
		private ColorSpaces selectedItem;

		[SpecialName]
		protected abstract int GetKind();

		[SpecialName]
		public ColorSpaces GetSelectedItem()
		{
			return selectedItem;
		}

		[SpecialName]
		public void SetSelectedItem(ColorSpaces value)
		{
			if (selectedItem != value)
			{
				selectedItem = value;
			}
		}

		public CanvasElementCollectionBase()
		{
			AddKind();
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			AddDefaultItems();
			base.Serialize(writer);
		}

		private void AddKind()
		{
			int key = 5;
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)))
			{
				LongItem value = new LongItem(GetKind());
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), value);
			}
		}

		protected virtual void AddDefaultItems()
		{
			int key = 4;
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)))
			{
				ColorSpaces selected = GetSelectedItem();
				TextValue value = new TextValue(selected.ToString());
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), value);
			}
		}
	}
}
