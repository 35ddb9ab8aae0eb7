using System;
using System.Collections;
using System.Collections.Generic;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class PdfDictionary : IPdfElement, ICloneable, IEnumerable, IDisposable, IPdfWritable
	{
		private Hashtable entries;

		private ImageCollectionView keysView;

		private RepeatingCanvasCollection repeatingCanvases;

		private bool disposed;

		private bool keysLoaded;

		private bool dirty;

		private ColorMode owner;

		private ColorSpaceKind context;

		private bool isEnabled = true;

		public ColorMode Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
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

		public ColorSpaceKind Context
		{
			get
			{
				return context;
			}
			set
			{
				context = value;
			}
		}

		public IPdfElement this[TextValue A_0]
		{
			get
			{
				if (TextValue.SameValue(A_0, null))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
				return entries[A_0] as IPdfElement;
			}
			set
			{
				if (TextValue.SameValue(A_0, null))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
				}
				dirty = true;
				SetElement(A_0, value);
			}
		}

		public IPdfElement this[string A_0]
		{
			get
			{
				if (A_0 == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
				TextValue name = new TextValue(A_0);
				return this[name];
			}
			set
			{
				if (A_0 == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				}
				if (value == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				}
				dirty = true;
				SetElementByName(A_0, value);
			}
		}

		internal ImageCollectionView GetKeys()
		{
			if (keysView == null || dirty)
			{
				keysView = new ImageCollectionView(entries.Keys);
			}
			return keysView;
		}

		public int Count2
		{
			get
			{
				return entries.Count;
			}
		}

		public bool KeysLoaded
		{
			get
			{
				return keysLoaded;
			}
		}

		public PdfDictionary()
		{
			Initialize();
		}

		public PdfDictionary(PdfDictionary A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			entries = A_0.entries.Clone() as Hashtable;
		}

		public virtual void Dispose()
		{
			if (disposed)
			{
				return;
			}
			if (entries != null)
			{
				DisposeAll(entries);
				entries = null;
			}
			if (keysView != null)
			{
				DisposeAll(keysView);
				keysView = null;
			}
			if (repeatingCanvases != null)
			{
				DisposeAll(repeatingCanvases);
				repeatingCanvases = null;
			}
			disposed = true;
		}

		public bool Contains2(TextValue A_0)
		{
			if (TextValue.SameValue(A_0, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			return entries.Contains(A_0);
		}

		public bool ContainsName(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			if (A_0.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			return entries.Contains(MakeKey(A_0));
		}

		public void Add(TextValue name, IPdfElement element)
		{
			if (TextValue.SameValue(name, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			entries[name] = element;
		}

		public void Add(string name, IPdfElement element)
		{
			if (name == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (name.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			TextValue name2 = MakeKey(name);
			Add(name2, element);
		}

		public void SetElement(TextValue A_0, IPdfElement A_1)
		{
			if (TextValue.SameValue(A_0, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			entries[A_0] = A_1;
		}

		public void SetElementByName(string A_0, IPdfElement A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			if (A_0.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			TextValue A_0_converted = MakeKey(A_0);
			SetElement(A_0_converted, A_1);
		}

		public void Remove(TextValue A_0)
		{
			if (TextValue.SameValue(A_0, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (!Contains2(A_0))
			{
				return;
			}
			entries.Remove(A_0);
		}

		public void RemoveByName(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (A_0.Length == 0)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (!ContainsName(A_0))
			{
				return;
			}
			TextValue A_0_converted = MakeKey(A_0);
			Remove(A_0_converted);
		}

		public void CopyTo2(PdfWriter A_0)
		{
			CopyToIndexed(A_0, -1);
		}

		public void CopyToIndexed(PdfWriter A_0, int A_1)
		{
			if (keysLoaded)
			{
				return;
			}
			keysLoaded = true;
			ImageCollectionView obj = new ImageCollectionView(GetKeys());
			int i = 0;
			while (true)
			{
				if (i >= Count2)
				{
					return;
				}
				TextValue key = obj.ElementAt(i);
				IPdfElement element = this[key];
				if (!(element is PageWrapper))
				{
					IPdfElement resolved = A_0.ResolveObjectAt(element, A_1);
					if (element is PdfReference)
					{
						resolved = new PageWrapper(resolved);
					}
					SetElement(key, resolved);
				}
				i++;
			}
		}

		internal virtual void SerializeEntries(PdfStreamWriter A_0)
		{
			A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntryWrapper entry = (DictionaryEntryWrapper)enumerator.Current;
					entry.GetKey().WriteTo(A_0);
					A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
					entry.GetValue().WriteTo(A_0);
					A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
			}
			finally
			{
				IDisposable disposable;
				disposable = enumerator as IDisposable;
				disposable?.Dispose();
			}
		}

		protected TextValue MakeKey(string A_0)
		{
			return new TextValue(A_0);
		}

		protected void DisposeAll(System.Collections.IEnumerable A_0)
		{
			System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (current is IDisposable)
					{
						(current as IDisposable).Dispose();
					}
				}
			}
			finally
			{
				IDisposable disposable;
				disposable = enumerator as IDisposable;
				disposable?.Dispose();
			}
		}

		private void Initialize()
		{
			entries = new Hashtable();
		}

		public virtual void Serialize(PdfStreamWriter A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			if (Count2 > 0)
			{
				SerializeEntries(A_0);
			}
			A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			A_0.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		public IEnumerator GetEnumerator()
		{
			return new DictionaryEnumeratorWrapper(entries.GetEnumerator());
		}

		public virtual object Clone()
		{
			PdfDictionary dictionary = MemberwiseClone() as PdfDictionary;
			dictionary.entries = entries.Clone() as Hashtable;
			dictionary.keysView = null;
			dictionary.repeatingCanvases = null;
			return dictionary;
		}

		internal PdfString GetTypedElement(string A_0)
		{
			return PdfWriter.UnwrapObject(this[A_0]) as PdfString;
		}

		internal int GetIntValue(string A_0)
		{
			int result = 0;
			if (PdfWriter.UnwrapObject(this[A_0]) is LongItem longItem)
			{
				result = (int)longItem.GetValue();
			}
			return result;
		}

		public bool HasName(string A_0)
		{
			return ContainsName(A_0);
		}

		public bool HasKey(TextValue A_0)
		{
			return Contains2(A_0);
		}

		internal void MarkDirty()
		{
			dirty = true;
		}

		internal void SetString(string A_0, string A_1)
		{
			if (this[A_0] is TextValue textValue)
			{
				textValue.Text = A_1;
				MarkDirty();
			}
			else
			{
				this[A_0] = new TextValue(A_1);
			}
		}

		internal void SetInt(string A_0, int A_1)
		{
			if (this[A_0] is LongItem longItem)
			{
				longItem.SetValue(A_1);
				MarkDirty();
			}
			else
			{
				this[A_0] = new LongItem((long)A_1);
			}
		}

		internal void SetElementOrRemove(string A_0, IPdfElement A_1)
		{
			if (A_1 == null)
			{
				RemoveByName(A_0);
			}
			else
			{
				this[A_0] = A_1;
			}
		}
	}
}
