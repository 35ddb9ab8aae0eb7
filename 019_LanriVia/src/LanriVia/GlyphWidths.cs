using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Widths, in thousandths of the em, of the character codes 0 to 255 of the standard fonts. Courier
	/// is 600 for every code; the others are measured once with the installed font that the system
	/// matches for the standard font's family.
	/// </summary>
	internal static class GlyphWidths
	{
		public static readonly int[] Courier = Fixed(600);

		public static readonly int[] Helvetica = Measure("Helvetica", FontStyle.Regular);

		public static readonly int[] HelveticaBold = Measure("Helvetica", FontStyle.Bold);

		public static readonly int[] TimesRoman = Measure("Times New Roman", FontStyle.Regular);

		public static readonly int[] TimesBold = Measure("Times New Roman", FontStyle.Bold);

		public static readonly int[] TimesItalic = Measure("Times New Roman", FontStyle.Italic);

		public static readonly int[] TimesBoldItalic = Measure("Times New Roman", FontStyle.Bold | FontStyle.Italic);

		public static readonly int[] Symbol = Measure("Symbol", FontStyle.Regular);

		public static readonly int[] ZapfDingbats = Measure("ZapfDingbats", FontStyle.Regular);

		public static readonly int[] DefaultWidths = Helvetica;

		private static int[] Fixed(int width)
		{
			int[] widths = new int[256];
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] = width;
			}
			return widths;
		}

		private static int[] Measure(string family, FontStyle style)
		{
			int[] widths = new int[256];
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font font = new Font(family, 1000f, style, GraphicsUnit.Pixel))
			using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				graphics.PageUnit = GraphicsUnit.Pixel;
				System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(1252);
				for (int code = 32; code < widths.Length; code++)
				{
					string text = encoding.GetString(new byte[] { (byte)code });
					widths[code] = (int)System.Math.Round(graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width);
				}
			}
			return widths;
		}
	}
}
