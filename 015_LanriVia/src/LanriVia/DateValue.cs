/*
 * Keeps a DateTime together with its PDF date string, rebuilding the text through set_Text only
 * when a different date is set.
 */
using System;

namespace LanriVia
{
	[Serializable]
	internal class DateValue : PdfString
	{
		public new DateTime Date()
		{
			return this.date;
		}

		public new void SetDate(DateTime value)
		{
			// Setting an equal date leaves the existing text untouched.
			if (value != this.date)
			{
				this.date = value;
				this.set_Text(DateValue.FormatDate(value));
			}
		}

		/// <summary>
		/// Writes a "D:" prefix, then year through minute; seconds and time zone are dropped.
		/// </summary>
		private static string FormatDate(DateTime value)
		{
			return string.Format("D:{0:yyyyMMddHHmm}", value);
		}

		public DateValue()
		{
		}

		public DateValue(DateTime value) : this()
		{
			this.SetDate(value);
		}

		private DateTime date;
	}
}
