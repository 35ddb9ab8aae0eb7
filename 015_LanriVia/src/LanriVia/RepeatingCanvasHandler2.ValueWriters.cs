/*
 * Turns a field value of several shapes into PDF objects and stores them on pageCanvas under keys
 * taken from DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString. Each writer checks the
 * value first and throws on null or on a type it does not take. It then wraps the value as a
 * PdfString, an ElementList or a TextElement and stores it with pageCanvas.Set. ToContentNode and
 * BuildContentNode build the TextElement for several writers, and BuildContentNode also changes
 * the selection state of the items from LoadElements. The readers at the end look values up again
 * through objectResolver.WriteObject.
 */
using System;

namespace LanriVia
{
	internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter
	{
		/// <summary>
		/// A single string is stored as one PdfString and the method returns at once. A string
		/// array becomes an ElementList of PdfString in array order, so {"a","b"} gives a list of
		/// two.
		/// </summary>
		private void WriteContent(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			if (value is string)
			{
				PdfString text = new PdfString(value as string);
				pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), text);
				return;
			}

			// Any other type, such as an int or a string list, throws here.
			if (!(value is string[]))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			ElementList list = new ElementList();
			string[] items = value as string[];
			for (int i = 0; i < items.Length; i++)
			{
				PdfString item = new PdfString(items[i]);
				list.Add(item);
			}
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), list);
			// Only the array path reaches this line, so storing a plain string leaves cachedValue
			// unchanged.
			cachedValue = list;
		}

		private void ResetState(object value)
		{
		}

		private void WriteDuplicated(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			TextElement element = ToContentNode(value);
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), element);
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), element);
		}

		private void WriteSingle(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			TextElement element = ToContentNode(value);
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), element);
		}

		/// <summary>
		/// A bool becomes a name, a string is wrapped in a new TextElement, an existing TextElement
		/// is returned as it is, and every other type throws.
		/// </summary>
		private TextElement ToContentNode(object value)
		{
			string name;

			if (value is bool)
			{
				// The as-cast gives null when the resolved object is not a PdfDictionary.
				PdfDictionary appearance = objectResolver.WriteObject(pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3))) as PdfDictionary;
				name = ReadOnStateName(appearance);
				// True keeps the name found by ReadOnStateName, and false uses the decoded string
				// with index 3 instead.
				name = (bool)value ? name : DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
				return new TextElement(name);
			}

			if (value is string)
			{
				name = value.ToString();
				return new TextElement(name);
			}

			if (!(value is TextElement))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			return value as TextElement;
		}

		/// <summary>
		/// Throws NotImplementedException whatever the value is, null included.
		/// </summary>
		private void WriteUnsupported(object value)
		{
			throw new NotImplementedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}

		/// <summary>
		/// Returns the last key in the resolved sub-dictionary that differs from the decoded string
		/// with index 13. With keys "X" and the excluded key it returns "X", and if no key differs
		/// it returns null.
		/// </summary>
		private string ReadOnStateName(PdfDictionary dictionary)
		{
			string name = null;
			PdfDictionary states = objectResolver.WriteObject(dictionary.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13))) as PdfDictionary;
			foreach (ContentEntry entry in states)
			{
				if (entry.GetKey().GetValue() != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13))
					name = entry.GetKey().GetValue();
			}
			return name;
		}

		private void WriteEnumerated(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			if (!(value is string))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			TextElement element = BuildContentNode(value);
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), element);
		}

		/// <summary>
		/// Does the same checks and writes to the same key as WriteEnumerated.
		/// </summary>
		private void WriteSequence(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			if (!(value is string))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			TextElement element = BuildContentNode(value);
			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), element);
		}

		/// <summary>
		/// Each item whose name equals the value is selected, and any other item that was selected
		/// is cleared. For value "B" with items A (selected) and B, A is cleared and B is selected.
		/// </summary>
		private TextElement BuildContentNode(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			if (!(value is string))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			string name = value.ToString();
			foreach (IPdfObject element in LoadElements())
			{
				PdfItem item = element as PdfItem;
				if (item.GetName().GetValue() == name)
					item.SetSelected(true);
				else if (item.IsSelected())
					item.SetSelected(false);
			}
			return new TextElement(name);
		}

		private void WriteStringElement(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			if (!(value is string))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), new PdfString(value.ToString()));
		}

		/// <summary>
		/// Differs from WriteStringElement only in the index given to DecodeString for the error
		/// and the key.
		/// </summary>
		private void WriteStringValue(object value)
		{
			if (value == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			if (!(value is string))
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new PdfString(value.ToString()));
		}

		private void IgnoreValue(object value)
		{
		}

		private object GetDefaultValue()
		{
			return null;
		}

		/// <summary>
		/// Looks under the key with index 0 first and falls back to ResolveValue, which uses index
		/// 9, only when that lookup gives null.
		/// </summary>
		private object ReadResolvedValue()
		{
			object result = objectResolver.WriteObject(pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
			if (result == null)
				result = ResolveValue();
			return result;
		}

		private object ResolveValue()
		{
			return objectResolver.WriteObject(pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
		}

		/// <summary>
		/// When the entry is absent it returns early, so Dispose2 is not called. Otherwise the same
		/// object is set back under the same key before Dispose2 runs.
		/// </summary>
		private void RefreshEntry()
		{
			IPdfObject entry = pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			if (entry == null)
				return;

			pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), entry);
			Dispose2();
		}
	}
}
