/*
 * Helpers that parse short text fragments and page entries into names, numbers, strings and flags,
 * and that write a color setting plus a number and a text into a StringBuilder. ParseFloatValue,
 * ParseFontSpec and IsEmptyPayload all run a PdfSeekableReader over the ASCII bytes of their input
 * and walk its tokens until ReadToken gives null or empty. AppendElement relies on IsEmptyPayload
 * to pick its color, and ReadStringArray resolves a page entry through objectResolver before
 * reading its items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Schema;
using System.Xml.Xsl;

namespace LanriVia 
{
	internal partial class RepeatingCanvasHandler2 : HandlerBase, IPageElement, IDisposable, PdfObject2, IDisposableScope 
	{
        /// <summary>
        /// An empty input throws at the first index. A leading '(' drops the first and last
        /// characters, so "(abc)" gives "abc"; a leading '/' drops only the first, so "/Name" gives
        /// "Name"; any other text comes back unchanged.
        /// </summary>
        private string ExtractTagName(string A_0) 
		{
			if (A_0[0] == '<') 
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			if (A_0[0] == '(') 
			{
                int length = A_0.Length - 2;
				char[] chars = new char[length];
                A_0.CopyTo(1, chars, 0, length);
				return new string(chars);
			}
			if (A_0[0] == '/') 
			{
				int length = A_0.Length - 1;
				char[] chars = new char[length];
                A_0.CopyTo(1, chars, 0, length);
				return new string(chars);
			}

            return A_0;
		}


        /// <summary>
        /// The color is chosen before anything else is written: A_4 takes the system
        /// ActiveCaptionText color, otherwise black is used only when IsEmptyPayload(A_1) is true,
        /// and in any other case no color is written.
        /// </summary>
        private void AppendElement(StringBuilder A_0, string A_1, float A_2, string A_3, bool A_4) 
		{
			PdfColor2 color = new PdfColor2((byte)0, (byte)0, (byte)0);
			PdfColor2 color1 = new PdfColor2(SystemColors.ActiveCaptionText);


			if (A_4) 
			{
				A_0.Append(color1.FormatAs(ColorSpace.Rgb2, false));
				A_0.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			else if (this.IsEmptyPayload(A_1)) 
			{
				A_0.Append(color.FormatAs(ColorSpace.Rgb2, false));
				A_0.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			
			A_0.Append(" ");
			A_0.Append(" ");
			// Invariant culture keeps the decimal point a '.', whatever the thread culture.
			A_0.Append(A_2.ToString(System.Globalization.CultureInfo.InvariantCulture));
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(A_3);
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(" ");
			A_0.Append(" ");
		}


        /// <summary>
        /// The first two tokens are never compared, because the loop reads a new token before its
        /// check. Any later token that matches ends the scan with false; reaching the end gives
        /// true.
        /// </summary>
        private bool IsEmptyPayload(string A_0) 
		{
			PdfSeekableReader reader = new PdfSeekableReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
			reader.Seek(0L);

			reader.ReadToken();
			string token = reader.ReadToken();

			while (token != null && token != string.Empty) 
			{
				token = reader.ReadToken();
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)
					|| token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)
					|| token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) 
				{
					return false;
				}
			}
			return true;
		}


        private string[] ReadStringArray() 
		{
			ElementList list = null;
			string[] result = null;
            int index = 0;
			int count = 0;
            PdfObject2 item = null;

			// The result is null when the entry is missing, when it does not resolve to an
			// ElementList, or when any item is neither a string nor a list.
			item = this.pageCanvas.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			if (item != null) 
			{
				list = this.objectResolver.WriteObject(item) as ElementList;
				if (list != null) 
				{
					result = new string[list.Count];
					for (index = 0, count = list.Count; index < count; index++) 
					{
						item = this.objectResolver.WriteObject(list.ElementAt(index));
						if (item is PdfString) 
						{
							result[index] = (item as PdfString).Text;
						}
						else if (item is ElementList) 
						{
							// For a list item, the string is taken from its second element (index
							// 1).
							result[index] = (this.objectResolver.WriteObject((item as ElementList).ElementAt(1)) as PdfString).Text;
						}
						else 
						{
							return null;
						}
					}
					return result;
				}
				return null;
			}
			else 
			{
				return null;
			}
		}


        /// <summary>
        /// The value is the number just before the last "pt" token. For "A 12 pt", previous is A
        /// and token is 12; the first pass sets previous to 12 and reads pt, so the result is 12.
        /// The first token is never taken as the number, and with no "pt" the result is 0.
        /// </summary>
        private float ParseFloatValue(string A_0) 
		{
			PdfSeekableReader reader = new PdfSeekableReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
			reader.Seek(0L);
			float value = 0;
			string previous;
			string token;

			previous = reader.ReadToken();
			token = reader.ReadToken();

			while (token != null && token != string.Empty) 
			{
				previous = token;
				token = reader.ReadToken();
				if (token == "pt") 
				{
					value = (float)double.Parse(previous, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return value;
		}


        /// <summary>
        /// Like ParseFloatValue, but it also keeps the token before the number. For "A 12 pt" this
        /// gives Name A and Size 12; with no "pt" the binding keeps its default null name and zero
        /// size.
        /// </summary>
        private ElementBinding ParseFontSpec(string A_0) 
		{
			PdfSeekableReader reader = new PdfSeekableReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
			reader.Seek(0L);
			float size = 0;
			string previous;
			string token;
            string name = null;
			ElementBinding binding = new ElementBinding();

			previous = reader.ReadToken();
			token = reader.ReadToken();

			while (token != null && token != string.Empty) 
			{
				name = previous;
				previous = token;
				token = reader.ReadToken();
				if (token == "pt") 
				{
					size = (float)double.Parse(previous, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
					binding.Name = name;
					binding.Size = size;
				}
			}
			return binding;
		}


        /// <summary>
        /// Any non-null value that is not a string counts as true; a string counts only when it is
        /// non-empty.
        /// </summary>
        private bool HasStringValue() 
		{
            string text = null;

            object value = this.GetValue2();
            if (value != null) 
			{
				if (value is string) 
				{
					text = value as string;
				}
				else 
				{
					return true;
				}
				if (text != null && text.Length > 0) 
				{
					return true;
				}
				return false;
			}
			return false;
		}
		

        private PdfStream ResolveDefaultState() 
		{
			return null;
		}


        private delegate object ContentKind();
        private delegate void ObjectAction(object A_0);
        private delegate void CacheState();
        private delegate PdfStream ContentState();

        /// <summary>
        /// Holds a canvas reference, two rectangles and a parent object together as one value.
        /// </summary>
        private struct CanvasEntry 
		{
			public CanvasReference Bounds;
			public System.Drawing.RectangleF OuterRect;
			public System.Drawing.RectangleF InnerRect;
            public PdfObject2 Parent;

            public CanvasEntry(CanvasReference A_0, System.Drawing.RectangleF A_1, System.Drawing.RectangleF A_2, PdfObject2 A_3) 
			{
				Bounds = A_0;
				this.OuterRect = A_1;
				this.InnerRect = A_2;
				this.Parent = A_3;
			}
		}

        private struct ElementBinding 
		{
            public string Name;
			public float Size;

            public ElementBinding(string A_0, float A_1) 
			{
				this.Name = A_0;
				Size = A_1;
			}
		}
	}
}
