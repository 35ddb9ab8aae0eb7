namespace LanriVia
{
	internal class PageStamp
	{
		private PageAlignment alignment;
		private PageScope scope;
		private string owner;
		private string subject;
		private string label;

		public PageAlignment Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		public PageScope Scope
		{
			get { return scope; }
			set { scope = value; }
		}

		public string Subject
		{
			get { return subject; }
			set { subject = value; }
		}

		public string Owner
		{
			set { owner = value; }
		}

		public string Label
		{
			get { return label; }
			set { label = value; }
		}

		public System.DateTime CreatedAt
		{
			get { return createdAt; }
			set { createdAt = value; }
		}

		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(label);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(alignment == PageAlignment.Left ? DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5) : DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(subject);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(owner);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			builder.Append(createdAt.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5)));
			return builder.ToString();
		}

		public static PageStamp Parse
		(
			string text
		)
		{
			if (!text.StartsWith(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 15)))
			{
				throw new m(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 15));
			}
			text = text.Substring(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 15).Length);
			PageStamp stamp = new PageStamp();
			string[] array = text.Split(new char[1] { ' ' });
			stamp.Label = array[0];
			stamp.Alignment = array[1] == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 15) ? PageAlignment.Left : PageAlignment.Right;
			stamp.Subject = array[2];
			stamp.Owner = array[3];
			stamp.CreatedAt = System.DateTime.ParseExact(array[4], DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 15), System.Globalization.CultureInfo.InvariantCulture);
			bool undated = stamp.CreatedAt.Year == System.DateTime.MaxValue.Year
				&& stamp.CreatedAt.Month == System.DateTime.MaxValue.Month
				&& stamp.CreatedAt.Day == System.DateTime.MaxValue.Day;
			stamp.Scope = undated ? PageScope.Undated : PageScope.Dated;
			return stamp;
		}

		private System.DateTime createdAt = System.DateTime.MaxValue;
	}
}
