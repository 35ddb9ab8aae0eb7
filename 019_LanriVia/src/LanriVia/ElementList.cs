using System;
using System.Collections;
using System.Reflection;

using DradaVexPdf;

namespace LanriVia
{
	[Serializable, DefaultMember("Item")]
	internal class ElementList : CollectionBase, IList, ICollection, IEnumerable, ICloneable, IPdfElement, IPdfWritable
	{
		private bool resolved;

		private bool visible = true;

		private ColorMode owner;

		private ColorSpaceKind style;

		public ColorMode get_Owner()
		{
			return owner;
		}

		public void set_Owner(ColorMode value)
		{
			owner = value;
		}

		public ColorSpaceKind get_Style()
		{
			return style;
		}

		public void set_Style(ColorSpaceKind value)
		{
			style = value;
		}

		public bool get_Visible()
		{
			return visible;
		}

		public void set_Visible(bool value)
		{
			visible = value;
		}

		public IPdfElement GetItem(int index)
		{
			if (IsIndexOutOfRange(index))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			return List[index] as IPdfElement;
		}

		public void SetItem(int index, IPdfElement value)
		{
			if (IsIndexOutOfRange(index))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			if (value == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			List[index] = value;
		}

		public bool IsReadOnly()
		{
			return resolved;
		}

		public ElementList()
		{
		}

		public ElementList(RepeatingCanvasCollection collection)
		{
			if (collection == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			CollectionEnumerator enumerator = collection.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IPdfElement element = enumerator.CurrentCanvas();
					if (element == null)
					{
						throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
					}
					List.Add(element);
				}
			}
			finally
			{
				System.IDisposable disposable = (object)enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		public ElementList(int[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				List.Add(new LongItem((long)values[i]));
			}
		}

		public ElementList(float[] values)
		{
			if (values == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			for (int i = 0; i < values.Length; i++)
			{
				List.Add(new PdfNumber(values[i]));
			}
		}

		internal ElementList(ElementList source)
		{
			for (int i = 0; i < source.Count; i++)
			{
				AddElement(source.GetItem(i));
			}
		}

		public void AddElement(IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			List.Add(element);
		}

		public void InsertElement(int index, IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			List.Insert(index, element);
		}

		public void AddElements(IPdfElement[] elements)
		{
			if (elements == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			for (int i = 0; i < elements.Length; i++)
			{
				IPdfElement element = elements[i];
				if (element == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				}
				List.Add(element);
			}
		}

		public void RemoveElement(IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			List.Remove(element);
		}

		public bool ContainsElement(IPdfElement element)
		{
			return List.Contains(element);
		}

		public int IndexOfElement(IPdfElement element)
		{
			return List.IndexOf(element);
		}

		public void Render(PdfWriter writer)
		{
			RenderFrom(writer, -1);
		}

		public void RenderFrom(PdfWriter writer, int index)
		{
			if (resolved)
			{
				return;
			}
			resolved = true;
			for (int i = 0; i < Count; i++)
			{
				IPdfElement element = GetItem(i);
				if (element is PageWrapper)
				{
					continue;
				}
				IPdfElement resolvedElement = writer.ResolveObjectAt(element, index);
				if (element is PdfReference)
				{
					resolvedElement = new PageWrapper(resolvedElement);
				}
				SetItem(i, resolvedElement);
			}
		}

		public static ElementList CreateFromFloats(float[] values)
		{
			return new ElementList(values);
		}

		public static ElementList ParseElements(string text)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			ElementList result = new ElementList();
			string[] parts = text.Split(new char[]
			{
				' '
			});
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				if (part.IndexOf(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) != -1)
				{
					part = part.Replace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), string.Empty);
					part = part.Replace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), string.Empty);
					ElementList nested = new ElementList();
					AddParsedNumber(nested, part);
					result.AddElement(nested);
				}
				else
				{
					AddParsedNumber(result, part);
				}
			}
			return result;
		}

		private static void AddParsedNumber(ElementList list, string text)
		{
			if (list == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			if (text.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			LongItem item = new LongItem((long)PdfHelper.ParseInt(text));
			list.AddElement(item);
		}

		public virtual void WriteTo(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				(List[i] as IPdfElement).WriteTo(writer);
				if (i + 1 != count)
				{
					writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
			}
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
		}

		private bool IsIndexOutOfRange(int index)
		{
			return index < 0 || index >= List.Count;
		}

		public object Clone()
		{
			return base.MemberwiseClone();
		}
	}
}
