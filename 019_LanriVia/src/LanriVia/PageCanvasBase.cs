using System;

namespace LanriVia
{
	//**************************************************************

	/// <summary>
	/// Base dictionary for a page canvas, holding the type, the page count and the current page entries
	/// </summary>
	internal abstract class PageCanvasBase : PdfDictionary
	{
		private TextValue currentPage;

		//**************************************************************
		/// <summary>
		/// Get the page count written in the dictionary
		/// </summary>
		/// <returns></returns>
		protected abstract int GetPageCount();

		//**************************************************************
		/// <summary>
		/// Get the current page value, creating it on first use
		/// </summary>
		/// <returns></returns>
		protected internal TextValue GetCurrentPage()
		{
			if (this.currentPage == null)
				this.currentPage = new TextValue();
			return this.currentPage;
		}

		//**************************************************************
		/// <summary>
		/// Create the dictionary with its type entry
		/// </summary>
		public PageCanvasBase()
		{
			this.AddTypeEntry();
		}

		//**************************************************************
		/// <summary>
		/// Add the page entries and write the dictionary
		/// </summary>
		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			AddPageEntries();
			AddCurrentPage();
			base.Serialize(writer);
		}

		//**************************************************************
		/// <summary>
		/// Add the page count entry if it has not been added before
		/// </summary>
		protected virtual void AddPageEntries()
		{
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)))
			{
				LongItem count = new LongItem((long)GetPageCount());
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), count);
			}
		}

		//**************************************************************
		/// <summary>
		/// Add the current page entry if it has not been added before
		/// </summary>
		protected virtual void AddCurrentPage()
		{
			if (ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)))
				return;

			if (this.GetCurrentPage() != null)
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), this.GetCurrentPage());
		}

		//**************************************************************
		/// <summary>
		/// Add the type entry if it has not been added before
		/// </summary>
		private void AddTypeEntry()
		{
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)))
			{
				TextValue type = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), type);
			}
		}
	}
}
