using System;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class DateEntry : PdfString
	{
		private DateTime date;

		public DateEntry()
		{
		}

		public DateEntry(DateTime date) : this()
		{
			this.SetDate(date);
		}

		public DateTime GetEncodedBytes()
		{
			return this.date;
		}

		public void SetDate(DateTime value)
		{
			if (value != this.date)
			{
				this.date = value;
				this.SetText(FormatDate(value));
			}
		}

		private static string FormatDate(DateTime value)
		{
			return string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (object)value);
		}
	}
}
