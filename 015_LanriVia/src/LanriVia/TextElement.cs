/*
 * Holds a name along with style, items and an enabled flag, and writes itself as a decoded prefix
 * followed by the name. Names are escaped when set: each space, tab, newline and carriage return
 * is replaced by a formatted code built from the character's integer value. Equality, hashing and
 * ordering compare only the stored escaped name, so style, items and the enabled flag play no part
 * in them. If the name is null or empty when WriteTo runs, it first takes the next object name
 * from the writer's document.
 */
using System;

namespace LanriVia
{
	[Serializable]
	internal class TextElement : IPdfObject, IComparable
	{
		/// <summary>
		/// Escape replaces these in this order, and each one reaches the format string as its
		/// numeric code, for example 9 for tab and 32 for space.
		/// </summary>
		private static readonly char[] escapedChars = new char[] { ' ', '\t', '\n', '\r' };

		private BoxMode style;

		private CanvasOptions items;

		private string name = string.Empty;

		private bool enabled = true;

		public BoxMode Style()
		{
			return style;
		}

		public void SetStyle(BoxMode A_0)
		{
			style = A_0;
		}

		public CanvasOptions Items()
		{
			return items;
		}

		public void SetItems(CanvasOptions A_0)
		{
			items = A_0;
		}

		public bool Enabled()
		{
			return enabled;
		}

		public void SetEnabled(bool A_0)
		{
			enabled = A_0;
		}

		public string Name()
		{
			return name;
		}

		public void SetName(string A_0)
		{
			// Passing the value already stored returns without escaping it again.
			if (A_0 == this.name)
			{
				return;
			}
			// Null and empty names are stored exactly as given, with no escaping.
			if (A_0 == null || A_0.Length <= 0)
			{
				this.name = A_0;
				return;
			}
			// If the first character equals the decoded marker string, it is dropped and only the
			// rest is escaped and stored.
			if (A_0.Substring(0, 1) == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
			{
				this.name = Escape(A_0.Substring(1));
			}
			else
			{
				this.name = Escape(A_0);
			}
		}

		public TextElement()
		{
		}

		public TextElement(string A_0)
		{
			// Unlike SetName, this constructor rejects null; an empty string passes through Escape
			// unchanged.
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			this.name = Escape(A_0);
		}

		private static string Escape(string A_0)
		{
			string text = A_0;
			foreach (char c in escapedChars)
			{
				text = EscapeChar(text, c);
			}
			return text;
		}

		private static string EscapeChar(string A_0, char A_1)
		{
			int num = 3;
			// string.Replace changes every occurrence, and the format gets the character as an int
			// rather than as a char.
			return A_0.Replace(A_1.ToString(), string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num), (int)A_1));
		}

		public override string ToString()
		{
			int num = 2;
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num) + Name();
		}

		public override bool Equals(object obj)
		{
			TextElement other = obj as TextElement;
			// Equals2 with a null second argument is true only when other is null, that is, when
			// obj was null or not a TextElement.
			if (Equals2(other, null))
			{
				return false;
			}
			return other.Name() == this.Name();
		}

		public override int GetHashCode()
		{
			return Name().GetHashCode();
		}

		public static bool Equals2(TextElement A_0, object A_1)
		{
			if ((object)A_0 == A_1)
			{
				return true;
			}
			if ((object)A_0 == null || A_1 == null)
			{
				return false;
			}
			TextElement other = A_1 as TextElement;
			// A_1 is known to be non-null here, so this is true only when A_1 is not a
			// TextElement.
			if (ValueEquals(other, null))
			{
				return false;
			}
			return A_0.Name() == other.Name();
		}

		public static bool ValueEquals(TextElement A_0, TextElement A_1)
		{
			if ((object)A_0 == (object)A_1)
			{
				return true;
			}
			if ((object)A_0 == null || (object)A_1 == null)
			{
				return false;
			}
			return A_0.Name() == A_1.Name();
		}

		public static bool NotEquals(TextElement A_0, TextElement A_1)
		{
			return !ValueEquals(A_0, A_1);
		}

		public void WriteTo(FilteredStreamWriter A_0)
		{
			int num = 12;
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			// An unnamed element gets a generated name through SetName, including its escaping, so
			// writing changes the object's name and therefore its equality and hash.
			if (this.Name() == null || this.Name() == string.Empty)
			{
				SetName(A_0.Document().NextObjectName());
			}
			A_0.WriteText(ToString());
		}

		public int CompareTo(object obj)
		{
			int num = 15;
			if (obj == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			TextElement other = obj as TextElement;
			if (ValueEquals(other, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			// Ordering uses string.CompareTo on the escaped names, which is culture-sensitive.
			return Name().CompareTo(other.Name());
		}
	}
}
