using System;
using System.Collections.Generic;
using DradaVexPdf;

namespace LanriVia
{
	class FilterNode : IPdfElement
	{
		private PdfDictionary dictionary;

		private PdfWriter writer;

		private TextValue nameValue;

		private bool modified;

		private PdfDictionary entries;

		private TextValue defaultName;

		public ColorMode Owner { get; set; }

		public ColorSpaceKind Context { get; set; }

		public bool IsEnabled { get; set; } = true;

		public bool IsActive
		{
			get
			{
				return NameValue.Text != RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
			}
			set
			{
				if (!value)
				{
					NameValue.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
					return;
				}
				NameValue = DefaultName;
			}
		}

		public TextValue DefaultName
		{
			get
			{
				if (defaultName != null)
				{
					return defaultName;
				}
				PdfDictionary names = writer.ResolveObject(Entries[RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as PdfDictionary;
				foreach (DictionaryEntryWrapper entry in names)
				{
					if (entry.GetKey().Text != RepeatingCanvasInPdfPageEventParams.DecodeString("", 7))
					{
						defaultName = entry.GetKey();
					}
				}
				return defaultName;
			}
		}

		internal PdfDictionary Dictionary
		{
			get
			{
				return dictionary;
			}
		}

		private TextValue NameValue
		{
			get
			{
				if (nameValue == null)
				{
					nameValue = writer.ResolveObject(dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)]) as TextValue;
				}
				return nameValue;
			}
			set
			{
				if (value == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
				}
				if (value.Text == string.Empty)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
				}
				nameValue = value;
				dictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), nameValue);
				modified = true;
			}
		}

		private PdfDictionary Entries
		{
			get
			{
				if (entries == null)
				{
					IPdfElement element = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)];
					if (element != null)
					{
						entries = writer.ResolveObject(element) as PdfDictionary;
					}
				}
				return entries;
			}
		}

		public FilterNode(PdfWriter A_0, IPdfElement A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			writer = A_0;
			dictionary = writer.ResolveObject(A_1) as PdfDictionary;
		}

		public void Serialize(PdfStreamWriter A_0)
		{
			if (modified)
			{
				dictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), nameValue);
			}
			dictionary.Serialize(A_0);
		}

		internal bool ContainsName(string A_0)
		{
			return dictionary.ContainsName(A_0);
		}
	}
}
