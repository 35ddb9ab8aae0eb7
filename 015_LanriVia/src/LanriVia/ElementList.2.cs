using System;
using System.Collections;
using System.Reflection;

namespace LanriVia
{
	[DefaultMember("Item"), Serializable]
	internal class ElementList : CollectionBase, IList, ICollection, IEnumerable, ICloneable, IElement, IElementContainer
	{
		private bool hasChanges;

		private IPageBox pageBox;

		private IMetadata metadata;

		public IPageBox PageBox
		{
			get
			{
				return pageBox;
			}
			set
			{
				pageBox = value;
			}
		}

		public IMetadata Metadata
		{
			get
			{
				return metadata;
			}
			set
			{
				metadata = value;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				isEnabled = value;
			}
		}

		public IElement ItemAt(int index)
		{
			if (IsIndexOutOfRange(index))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));
			}
			return List[index] as IElement;
		}

		public void SetItem(int index, IElement item)
		{
			if (IsIndexOutOfRange(index))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));
			}
			if (item == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));
			}
			List[index] = item;
		}

		public bool HasChanges
		{
			get
			{
				return hasChanges;
			}
		}

		private bool isEnabled = true;

		public ElementList()
		{
		}

		public ElementList(IElementSource source)
		{
			int i = 16;
			if (source == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", i));
			}
			IElementEnumerator enumerator = source.bam();
			try
			{
				while (enumerator.MoveNext())
				{
					IElement element = enumerator.ᜈ();
					if (element == null)
					{
						throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", i));
					}
					List.Add(element);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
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
				List.Add(new IntegerElement((long)values[i]));
			}
		}

		public ElementList(float[] values)
		{
			int index;
			int count;
			if (values != null)
			{
				index = 0;
				count = values.Length;
				while (index < count)
				{
					List.Add(new ScaleOption(values[index]));
					index++;
				}
				return;
			}
			throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
		}

		internal ElementList(ElementList other)
		{
			for (int i = 0; i < other.Count; i++)
			{
				AddItem(other.ItemAt(i));
			}
		}

		public void AddItem(IElement item)
		{
			if (item == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17));
			}
			List.Add(item);
		}

		public void InsertItem(int index, IElement item)
		{
			if (item == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 18));
			}
			List.Insert(index, item);
		}

		public void AddRange(IElement[] items)
		{
			int key = 11;
			if (items == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			for (int i = 0; i < items.Length; i++)
			{
				IElement item = items[i];
				if (item == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
				}
				List.Add(item);
			}
		}

		public void RemoveItem(IElement item)
		{
			if (item == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
			}
			List.Remove(item);
		}

		public bool ContainsItem(IElement item)
		{
			return List.Contains(item);
		}

		public int IndexOfItem(IElement item)
		{
			return List.IndexOf(item);
		}

		public void Serialize(IObjectResolver resolver)
		{
			SerializeTo(resolver, -1);
		}

		public void SerializeTo(IObjectResolver resolver, int objectNumber)
		{
			if (hasChanges)
			{
				return;
			}
			hasChanges = true;
			for (int i = 0; i < Count; i++)
			{
				IElement item = ItemAt(i);
				if (item is ArrayElement)
				{
					continue;
				}
				IElement resolved = resolver.ᜂ(item, objectNumber);
				if (item is NameElement)
				{
					resolved = new ArrayElement(resolved);
				}
				SetItem(i, resolved);
			}
		}

		public static ElementList FromFloats(float[] values)
		{
			return new ElementList(values);
		}

		public static ElementList Parse(string text)
		{
			int key = 11;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			ElementList result = new ElementList();
			string[] parts = text.Split(new char[] { ' ' });
			int count = parts.Length;
			for (int i = 0; i < count; i++)
			{
				string part = parts[i];
				if (part.IndexOf(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key)) != -1)
				{
					part = part.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key), string.Empty);
					part = part.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key), string.Empty);
					ElementList nested = new ElementList();
					AddNumber(nested, part);
					result.AddItem(nested);
				}
				else
				{
					AddNumber(result, part);
				}
			}
			return result;
		}

		private static void AddNumber(ElementList list, string text)
		{
			int key = 16;
			if (list == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			if (text.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			IntegerElement value = new IntegerElement((long)EnumHelper.ᜅ(text));
			list.AddItem(value);
		}

		public virtual void Accept(IVisitor visitor)
		{
			int key = 14;
			if (visitor == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			}
			visitor.ᜇ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				(List[i] as IElement).Accept(visitor);
				if (i + 1 != count)
				{
					visitor.ᜇ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
				}
			}
			visitor.ᜇ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", key));
		}

		private bool IsIndexOutOfRange(int index)
		{
			if (index < 0)
			{
				return true;
			}
			return index > List.Count;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
