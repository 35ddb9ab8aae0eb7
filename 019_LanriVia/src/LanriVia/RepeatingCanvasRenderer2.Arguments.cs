/*
 * Private setters of RepeatingCanvasRenderer2 that convert a value and store it in dataStore under
 * a decoded name. Strings become PdfString or TextValue entries. String arrays become an
 * ElementList of PdfStrings, which is also kept in cachedValue. Booleans map to a name read from a
 * dictionary that the resolver looks up through dataStore. ConvertEnumerable also updates which
 * FilterNode in LoadItems is active. Most setters throw on null and on types they do not handle.
 */
using System;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer
	{
		/// <summary>
		/// A string is stored as one PdfString, a string array as a list, and anything else throws.
		/// Only the array case replaces cachedValue. For example, {"a","b"} gives a list of two
		/// PdfStrings, and an empty array gives an empty list.
		/// </summary>
		private void AddArguments(object value)
		{
			string[] strsParamters;
			PdfString partStr;

			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			if (value is string)
			{
				dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new PdfString(value as string));
				return;
			}
			if (!(value is string[]))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			var list = new ElementList();
			strsParamters = value as string[];
			for (int i = 0; i < strsParamters.Length; i++)
			{
				partStr = new PdfString(strsParamters[i]);
				list.AddElement(partStr);
			}
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), list);
			cachedValue = list;
		}

		/// <summary>
		/// Same conversion as AddArguments, but the entry name and messages are decoded with code
		/// 17 instead of 1.
		/// </summary>
		private void AddArgumentsChecked(object value)
		{
			string[] strsParamters;
			PdfString partStr;

			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			if (value is string)
			{
				dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new PdfString(value as string));
				return;
			}
			if (!(value is string[]))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			var list = new ElementList();
			strsParamters = value as string[];
			for (int i = 0; i < strsParamters.Length; i++)
			{
				partStr = new PdfString(strsParamters[i]);
				list.AddElement(partStr);
			}
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), list);
			cachedValue = list;
		}

		private void ResetState(object value)
		{
		}

		private void SendConvertedTwice(object value)
		{
			TextValue elType;

			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			elType = ConvertValue(value);
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), elType);
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), elType);
		}

		private void SendConverted(object value)
		{
			TextValue elType;
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			// The converted name replaces the entry with each call.
			elType = ConvertValue(value);
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), elType);
		}

		/// <summary>
		/// Booleans are checked first. true yields the name from ReadFirstKey, and false yields a
		/// fixed decoded name. A string becomes a TextValue of its text, a TextValue is returned
		/// unchanged, and any other type throws.
		/// </summary>
		private TextValue ConvertValue(object value)
		{
			string text;

			if (value is bool)
			{
				// The entry may be a reference, so the resolver turns it into the dictionary it
				// points to.
				PdfDictionary appearance = resolver.ResolveObject(dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)]) as PdfDictionary;
				string onName = ReadFirstKey(appearance);
				if ((bool)value)
				{
					text = onName;
				}
				else
				{
					text = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
				}
				return new TextValue(text);
			}

			if (value is string)
			{
				text = value.ToString();
				return new TextValue(text);
			}

			if (value is TextValue)
			{
				return value as TextValue;
			}

			throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
		}

		private void ThrowNotImplemented(object value)
		{
			throw new NotImplementedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}

		/// <summary>
		/// Resolves a nested dictionary and scans every key, keeping the last one the enumeration
		/// yields that differs from the decoded name. With keys X and Y, neither excluded, it
		/// returns Y. It returns null when no other key exists.
		/// </summary>
		private string ReadFirstKey(PdfDictionary dictionary)
		{
			string result = null;
			PdfDictionary entries = resolver.ResolveObject(dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)]) as PdfDictionary;
			foreach (DictionaryEntryWrapper entry in entries)
			{
				if (entry.GetKey().Text != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
				{
					result = entry.GetKey().Text;
				}
			}
			return result;
		}

		private void BindObject(object value)
		{
			TextValue elType;

			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			if (!(value is string))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			// Besides converting the value, this updates which nodes are active.
			elType = ConvertEnumerable(value);
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), elType);
		}

		private void BindObjectAlt(object value)
		{
			TextValue elType;

			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			if (!(value is string))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			elType = ConvertEnumerable(value);
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), elType);
		}

		/// <summary>
		/// Each item in LoadItems is cast to FilterNode. A node whose default name equals the text
		/// becomes active, and any other active node is switched off. For example, with nodes A and
		/// B, B active, and value "A", A ends up active and B inactive.
		/// </summary>
		private TextValue ConvertEnumerable(object value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			if (!(value is string))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			string text = value.ToString();
			foreach (IPdfElement element in LoadItems)
			{
				FilterNode node = element as FilterNode;
				if (node.DefaultName.Text == text)
				{
					node.IsActive = true;
				}
				else if (node.IsActive)
				{
					node.IsActive = false;
				}
			}
			return new TextValue(text);
		}

		private void AddStringValue(object value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			if (!(value is string))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			// The value is stored as a PdfString, whereas BindObject stores a TextValue name.
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new PdfString(value.ToString()));
		}

		private void AddStringArgument(object value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			if (!(value is string))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			// Same as AddStringValue, but the entry name is decoded with code 9.
			dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), new PdfString(value.ToString()));
		}
	}
}
