using System.Text;

namespace LanriVia
{
	/// <summary>Turns the text of an HTML element into the value of a form field</summary>
	internal static class TextNormalizer
	{
		/// <summary>Collapses each run of white space into one space and trims the ends; null gives an empty string</summary>
		public static string Normalize(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder(text.Length);
			bool space = false;
			foreach (char c in text)
			{
				if (char.IsWhiteSpace(c))
				{
					space = builder.Length > 0;
					continue;
				}
				if (space)
				{
					builder.Append(' ');
					space = false;
				}
				builder.Append(c);
			}
			return builder.ToString();
		}
	}
}
