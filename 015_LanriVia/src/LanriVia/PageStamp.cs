/*
 * Holds a record of a name, an enabled or disabled flag, a title, a description and an issue date,
 * and converts it to text and back. ToString writes the fields in a fixed order with decoded
 * separators. Parse requires a decoded prefix, splits the rest on spaces and reads the first five
 * pieces. It then derives Mode from whether the issue date falls on the same calendar day as
 * DateTime.MaxValue.
 */
using System;
using System.Globalization;
using System.Text;

namespace LanriVia
{
	internal class PageStamp
	{
		private FlagState flag;

		private CacheLifetime mode;

		private string description;

		private string title;

		private string name;

		/// <summary>
		/// Defaults to DateTime.MaxValue, the day Parse treats as Permanent.
		/// </summary>
		private DateTime issueDate = DateTime.MaxValue;

		public PageStamp()
		{
		}

		public FlagState Flag
		{
			get { return this.flag; }
			set { this.flag = value; }
		}

		public CacheLifetime Mode
		{
			get { return this.mode; }
			set { this.mode = value; }
		}

		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		/// <summary>
		/// Write-only, so the description is read back only through ToString.
		/// </summary>
		public string Description
		{
			set { this.description = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public DateTime IssueDate
		{
			get { return this.issueDate; }
			set { this.issueDate = value; }
		}

		public override string ToString()
		{
			int num = 14;
			StringBuilder stringBuilder = new StringBuilder(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			stringBuilder.Append(this.name);
			stringBuilder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			string value;
			if (this.flag == FlagState.Enabled)
			{
				value = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num);
			}
			else
			{
				value = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num);
			}
			stringBuilder.Append(value);
			stringBuilder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			stringBuilder.Append(this.title);
			stringBuilder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			stringBuilder.Append(this.description);
			stringBuilder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			stringBuilder.Append(this.issueDate.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num)));
			return stringBuilder.ToString();
		}

		public static PageStamp Parse(string A_0)
		{
			int num = 8;
			// Input without the prefix throws LicenseException; a null A_0 throws
			// NullReferenceException here.
			if (!A_0.StartsWith(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num)))
			{
				throw new LicenseException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			A_0 = A_0.Substring(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num).Length);
			PageStamp pageStamp = new PageStamp();
			// Pieces are split on single spaces, so a name or title containing a space shifts
			// every later field. Fewer than five pieces throws IndexOutOfRangeException, and any
			// extra pieces are ignored.
			string[] array = A_0.Split(new char[]
			{
				' '
			});
			pageStamp.Name = array[0];
			// Any second piece other than the decoded value gives Disabled.
			pageStamp.Flag = (array[1] == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num)) ? FlagState.Enabled : FlagState.Disabled;
			pageStamp.Title = array[2];
			pageStamp.Description = array[3];
			// A fifth piece that does not match the format makes ParseExact throw FormatException.
			pageStamp.IssueDate = DateTime.ParseExact(array[4], DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num), CultureInfo.InvariantCulture);
			DateTime dateTime = pageStamp.IssueDate;
			// Only year, month and day are compared, so any time of day on DateTime.MaxValue's
			// date gives Permanent, and the day before gives Limited.
			if (dateTime.Year == DateTime.MaxValue.Year && dateTime.Month == DateTime.MaxValue.Month && dateTime.Day == DateTime.MaxValue.Day)
			{
				pageStamp.Mode = CacheLifetime.Permanent;
			}
			else
			{
				pageStamp.Mode = CacheLifetime.Limited;
			}
			return pageStamp;
		}
	}
}
