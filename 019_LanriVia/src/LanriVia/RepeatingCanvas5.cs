using System;

namespace LanriVia
{
	/// <summary>
	/// PDF dictionary holding the pages of a repeating canvas
	/// </summary>
	internal class RepeatingCanvas5 : PdfDictionary
	{
		private PageList pages;
		private bool isEnabled;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual CanvasContainer Content()
		{
			if (this.pages == null)
				this.pages = new PageList(this);

			return this.pages;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetContent(CanvasContainer content)
		{
			this.pages = content as PageList;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PdfDictionary ToElement()
		{
			return (PdfDictionary)this;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsEnabled()
		{
			return this.isEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetIsEnabled(bool value)
		{
			this.isEnabled = value;
		}

		public RepeatingCanvas5()
		{
		}

		public RepeatingCanvas5(RepeatingCanvasHandler handler)
		{
			RegisterWith(handler);
		}

		public RepeatingCanvas5(PdfDictionary source) : base(source)
		{
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			this.AddContent(writer.Owner);
			this.BuildEntries();
			base.Serialize(writer);
		}

		protected virtual void BuildEntries()
		{
			this.SetFirstEntry();
			this.SetLastEntry();
			this.SetCountEntry();
		}

		internal virtual void AddContent(ElementWalker objTreeParent)
		{
			if (pages == null || pages.Count <= 0)
			{
				return;
			}

			pages.VisitPages(objTreeParent);
		}

		#region Private methods

		private void SetFirstEntry()
		{
			int keyIndex = 1;
			ElementBlock recElem = (this.Content() as PageList).FirstPage;
			if (recElem != null)
			{
				PageWrapper pageElem = new PageWrapper(recElem);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), pageElem);
				return;
			}
			RemoveByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex));
		}

		private void SetLastEntry()
		{
			int keyIndex = 10;
			ElementBlock recElem = (this.Content() as PageList).LastPage;
			if (recElem != null)
			{
				PageWrapper pageElem = new PageWrapper(recElem);
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), pageElem);
				return;
			}
			RemoveByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex));
		}

		private void SetCountEntry()
		{
			int keyIndex = 8;
			if (pages == null || pages.Count <= 0)
			{
				return;
			}

			LongItem pageElem = new LongItem((long)pages.TotalPageCount());
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), pageElem);
		}

		private void RegisterWith(RepeatingCanvasHandler handler)
		{
			int keyIndex = 1;
			if (handler == null)
			{
				return;
			}

			MakeKey(PdfHelper.EnumToString(PageMode.UseOutlines));
			PageWrapper pageElem = new PageWrapper(this);
			handler.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), pageElem);
		}
		#endregion
	}
}
