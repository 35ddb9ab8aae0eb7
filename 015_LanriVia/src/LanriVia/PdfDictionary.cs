/*
 * Stores a PDF dictionary as a Hashtable that maps TextElement keys to IPdfObject values. The
 * string overloads wrap the name in a new TextElement through CreateKey and then call the
 * TextElement members. All writes end in SetEntry or Add, and the indexer setters also set the
 * modified flag that makes Keys rebuild its cached snapshot. Before output, ResolveReferences
 * replaces each entry with what PdfWriter.WriteObjectAt returns for it, and WriteObject then emits
 * text around the entries that WriteEntries writes. Dispose hands the entries, cached keys and
 * entry list to DisposeItems, and the disposed flag makes any later call return at once.
 */
using System;
using System.Collections;

namespace LanriVia
{
	[Serializable]
	internal class PdfDictionary : IPdfObject, ICloneable, IEnumerable, IDisposable, IPdfNode
	{
		/// <summary>
		/// Lookups here use the Hashtable's hashing and equality on TextElement, so two distinct
		/// TextElement instances find the same entry only if TextElement equality treats them as
		/// equal.
		/// </summary>
		private Hashtable entries;
		/// <summary>
		/// Cached key snapshot, rebuilt by Keys when it is null or modified is set; Clone resets it
		/// to null.
		/// </summary>
		private KeyCollection keys;
		private EntryListBase entryList;
		private bool disposed;
		/// <summary>
		/// Set at the start of the first ResolveReferences call, so every later call returns
		/// without writing anything.
		/// </summary>
		private bool referencesResolved;
		/// <summary>
		/// Nothing in this class clears it, so once it is set every read of Keys builds a new
		/// KeyCollection.
		/// </summary>
		private bool modified;
		private BoxMode value;
		private CanvasOptions cipher;
		private bool isLoaded = true;

		public PdfDictionary()
		{
			this.Initialize();
		}

		/// <summary>
		/// Copies only a shallow clone of the source's entry table, so both dictionaries share the
		/// value objects; the other fields keep their defaults, with isLoaded true from its
		/// initializer, and a null source throws.
		/// </summary>
		public PdfDictionary(PdfDictionary source)
		{
			int index = 16;
			if (source == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			this.entries = source.entries.Clone() as Hashtable;
		}

		public BoxMode Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public bool IsLoaded
		{
			get { return this.isLoaded; }
			set { this.isLoaded = value; }
		}

		public CanvasOptions Cipher
		{
			get { return this.cipher; }
			set { this.cipher = value; }
		}

		/// <summary>
		/// Returns null for a missing key, because of the as cast; the key is rejected when
		/// TextElement.ValueEquals reports it equal to null.
		/// </summary>
		public IPdfObject this[TextElement key]
		{
			get
			{
				int index = 5;
				if (TextElement.ValueEquals(key, null))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				}
				return this.entries[key] as IPdfObject;
			}
			set
			{
				int index = 18;
				if (TextElement.ValueEquals(key, null))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				}
				this.modified = true;
				this.SetEntry(key, value);
			}
		}

		public IPdfObject this[string name]
		{
			get
			{
				int index = 9;
				if (name == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				}
				// A new TextElement is built on every lookup, so string access reaches an entry
				// stored under a TextElement only through TextElement equality.
				TextElement key = new TextElement(name);
				return this[key];
			}
			set
			{
				int index = 3;
				if (name == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				}
				if (value == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				}
				this.modified = true;
				this.SetEntry(name, value);
			}
		}

		internal KeyCollection Keys
		{
			get
			{
				// Rebuilt while modified is set, so after an indexer write the snapshot reflects
				// the current keys.
				if (this.keys == null || this.modified)
				{
					this.keys = new KeyCollection(this.entries.Keys);
				}
				return this.keys;
			}
		}

		public int Count
		{
			get { return this.entries.Count; }
		}

		public bool ReferencesResolved
		{
			get { return this.referencesResolved; }
		}

		public virtual void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			if (this.entries != null)
			{
				this.DisposeItems(this.entries);
				this.entries = null;
			}
			if (this.keys != null)
			{
				this.DisposeItems((IEnumerable)this.keys);
				this.keys = null;
			}
			if (this.entryList != null)
			{
				this.DisposeItems((IEnumerable)this.entryList);
				this.entryList = null;
			}
			this.disposed = true;
		}

		public bool ContainsKey(TextElement key)
		{
			int index = 19;
			if (TextElement.ValueEquals(key, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			return this.entries.Contains(key);
		}

		public bool ContainsKey(string name)
		{
			int index = 4;
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			// An empty name throws here, although the string indexer does not check for one.
			if (name.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			return this.entries.Contains(this.CreateKey(name));
		}

		public void Add(TextElement name, IPdfObject element)
		{
			int index = 14;
			if (TextElement.ValueEquals(name, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			// An existing key is overwritten rather than rejected, and modified is left unchanged,
			// so a Keys snapshot cached earlier is returned as it was.
			this.entries[name] = element;
		}

		public void Add(string name, IPdfObject element)
		{
			int index = 2;
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (name.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			TextElement key = this.CreateKey(name);
			this.Add(key, element);
		}

		public void SetEntry(TextElement key, IPdfObject element)
		{
			int index = 13;
			if (TextElement.ValueEquals(key, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			// Replaces any value already under the key; like Add, it leaves modified unchanged.
			this.entries[key] = element;
		}

		public void SetEntry(string name, IPdfObject element)
		{
			int index = 14;
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (name.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			TextElement key = this.CreateKey(name);
			this.SetEntry(key, element);
		}

		public void Remove(TextElement key)
		{
			int index = 8;
			if (TextElement.ValueEquals(key, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			// Removing an absent key does nothing, and modified is not set.
			if (this.ContainsKey(key))
			{
				this.entries.Remove(key);
			}
		}

		public void Remove(string name)
		{
			int index = 4;
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			if (name.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			// Exits early for an absent name, so a name only reaches Remove(TextElement) when it
			// is present.
			if (!this.ContainsKey(name))
			{
				return;
			}
			TextElement key = this.CreateKey(name);
			if (TextElement.ValueEquals(key, null))
			{
				return;
			}
			this.Remove(key);
		}

		public void ResolveReferences(PdfWriter writer)
		{
			this.ResolveReferences(writer, -1);
		}

		/// <summary>
		/// The level value is passed unchanged to WriteObjectAt, and the one-argument overload
		/// passes -1. Because the flag is set before the loop, a nested call on this dictionary
		/// made while its entries are being written returns at once.
		/// </summary>
		public void ResolveReferences(PdfWriter writer, int level)
		{
			if (this.referencesResolved)
			{
				return;
			}
			this.referencesResolved = true;
			// The keys are copied first because SetEntry replaces values in the Hashtable inside
			// the loop, and changing a Hashtable invalidates an enumerator that is running over
			// it.
			KeyCollection keyList = new KeyCollection(this.Keys);
			for (int i = 0; i < this.Count; i++)
			{
				TextElement key = keyList.GetAt(i);
				IPdfObject entry = this[key];
				// ContentElement entries are treated as already written and keep their place
				// unchanged.
				if (entry is ContentElement)
				{
					continue;
				}
				IPdfObject written = writer.WriteObjectAt(entry, level);
				// For example, a ScalarElement entry is written, and its result is then stored
				// wrapped in a new ContentElement; any other entry gets the bare result.
				if (entry is ScalarElement)
				{
					written = new ContentElement(written);
				}
				this.SetEntry(key, written);
			}
		}

		internal virtual void WriteEntries(FilteredStreamWriter writer)
		{
			int index = 11;
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			// Each item from DictionaryEnumerator is cast to ContentEntry. The key is written with
			// WriteTo and the value with WriteObject, with separator text after each of them.
			foreach (ContentEntry entry in this)
			{
				entry.Key().WriteTo(writer);
				writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
				entry.Value().WriteObject(writer);
				writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
		}

		protected TextElement CreateKey(string name)
		{
			return new TextElement(name);
		}

		protected void DisposeItems(IEnumerable items)
		{
			foreach (object item in items)
			{
				if (item is IDisposable)
				{
					(item as IDisposable).Dispose();
				}
			}
		}

		private void Initialize()
		{
			this.entries = new Hashtable();
		}

		public virtual void WriteObject(FilteredStreamWriter writer)
		{
			int index = 18;
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			}
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			// An empty dictionary skips WriteEntries, so only the opening and closing texts are
			// written.
			if (this.Count > 0)
			{
				this.WriteEntries(writer);
			}
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
			writer.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", index));
		}

		public IEnumerator GetEnumerator()
		{
			return new DictionaryEnumerator(this.entries.GetEnumerator());
		}

		public virtual object Clone()
		{
			// The copy is shallow. Values are shared with the original, and flags such as
			// referencesResolved and modified are copied as they stand; only the cached keys and
			// entry list are reset.
			PdfDictionary copy = this.MemberwiseClone() as PdfDictionary;
			copy.entries = this.entries.Clone() as Hashtable;
			copy.keys = null;
			copy.entryList = null;
			return copy;
		}

		internal PdfString GetString(string name)
		{
			// Returns null when the name is missing or the unwrapped value is not a PdfString.
			return PdfWriter.Unwrap(this[name]) as PdfString;
		}

		internal int GetInteger(string name)
		{
			// A missing entry, or one that is not an IntegerElement after unwrapping, yields 0,
			// which a stored zero also yields.
			IntegerElement number = PdfWriter.Unwrap(this[name]) as IntegerElement;
			int result = 0;
			if (number != null)
			{
				result = (int)number.GetValue();
			}
			return result;
		}

		public bool Contains(string name)
		{
			return this.ContainsKey(name);
		}

		public bool Contains(TextElement key)
		{
			return this.ContainsKey(key);
		}

		internal void MarkModified()
		{
			this.modified = true;
		}

		internal void SetString(string name, string text)
		{
			// An existing TextElement is updated in place, so other holders of that object see the
			// new text. Otherwise the indexer setter stores a new element, which also sets
			// modified.
			TextElement element = this[name] as TextElement;
			if (TextElement.NotEquals(element, null))
			{
				element.SetValue(text);
				this.MarkModified();
				return;
			}
			this[name] = new TextElement(text);
		}

		internal void SetInteger(string name, int number)
		{
			// Like SetString, it updates an existing IntegerElement in place; the value is widened
			// to long, and any other stored type is replaced.
			IntegerElement element = this[name] as IntegerElement;
			if (element != null)
			{
				element.SetValue((long)number);
				this.MarkModified();
				return;
			}
			this[name] = new IntegerElement((long)number);
		}

		internal void SetOrRemove(string name, IPdfObject element)
		{
			// A null element means removal. Remove(string) still throws for a null or empty name
			// and does nothing when the name is absent.
			if (element == null)
			{
				this.Remove(name);
				return;
			}
			this[name] = element;
		}
	}
}
