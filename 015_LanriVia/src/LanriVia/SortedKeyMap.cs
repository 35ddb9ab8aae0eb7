using System;
using System.Collections;
using System.Xml.Serialization;

namespace LanriVia
{
	/// <summary>
	///    A hash table of unique, order items in the collection.
	///    Entries are added just like in a Hashtable, but
	///    keys are also sorted (using Binary Search).
	/// </summary>
	[Serializable()]
	internal class SortedKeyMap : IDictionary, ICloneable
	{
		private object[] keys;
		private Hashtable table;
		private int size;
		private int version;
		private IComparer comparer;
		private KeyCollection keyList;
		private ValueCollection valueList;

		/// <summary>
		///    Sets the capacity of the sorted key array.
		/// </summary>
		public virtual void SetCapacity(int capacity)
		{
			object[] 
				newKeys;

			if (capacity == keys.Length)
			{
				return;
			}

			if (capacity < Count)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			if (capacity <= 0)
			{
				keys = new object[16];
				return;
			}

			newKeys = new object[capacity];

			if (size > 0)
			{
				System.Array.Copy(keys, 0, newKeys, 0, size);
			}

			keys = newKeys;
		}

		/// <summary>
		///    The number of entries in the dictionary.
		/// </summary>
		public virtual int Count
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		///    IDictionary property - returns the keys.
		/// </summary>
		public virtual ICollection Keys 
		{
			get
			{
                return GetKeyList();
			}
		}

		/// <summary>
		///    IDictionary property - returns the values.
		/// </summary>
		public virtual ICollection Values 
		{ 
			get
			{
				return GetValueList();
			}
		}

		/// <summary>
		///    IDictionary property - it is not read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		///    IDictionary property - it is not a fixed size.
		/// </summary>
		public virtual bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		///    IDictionary property - it is not synchronized.
		/// </summary>
		public virtual bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		///    IDictionary property - returns itself because the dictionary is not synchronized.
		/// </summary>
		public virtual object SyncRoot
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		///    Gets/sets the value with the specified key. Adds the key, if it is not found.
		/// </summary>
		public virtual object this[object key]
		{ 
			get
			{
				return table[key];
			}
			set
			{
				if (key == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				}

				if (!table.ContainsKey(key))
				{
					Add(key, value);
				}
				else
				{
					table[key] = value;
				}

				version++;
			}
		}

		/// <summary>
		///    Constructor that creates a dictionary with an initial capacity.
		///    The capacity must be a non-negative number.
		/// </summary>
		public SortedKeyMap(int capacity)
		{
			if (capacity < 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			keys = new object[capacity];
			table = new Hashtable(capacity);
			comparer = Comparer.Default;
		}

		#region IDictionary implementation

		/// <summary>
		///    Adds the <paramref name="key"/> with the specified <paramref name="value"/>.
		/// </summary>
		public virtual void Add(object key, object value)
		{
			int 
				position;

			if (key == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			if (table.ContainsKey(key))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			position = System.Array.BinarySearch(keys, 0, size, key, comparer);

			InsertAt(~position, key, value);
		}

		/// <summary>
		///    Removes all entries.
		/// </summary>
		public virtual void Clear()
		{
			version++;

			size = 0;
			keys = new object[16];
			table = new Hashtable(16);
		}

		/// <summary>
		///    Clones the dictionary.
		/// </summary>
		public virtual object Clone()
		{
			SortedKeyMap 
				copy = new SortedKeyMap(size);

			System.Array.Copy(keys, 0, copy.keys, 0, size);

			copy.table = new Hashtable(table);
			copy.size = size;
			copy.version = version;
			copy.comparer = comparer;

			return copy;
		}

		/// <summary>
		///    Returns <c>true</c> if the dictionary contains the key, and <c>false</c> otherwise.
		/// </summary>
		public virtual bool Contains(object key)
		{
			return table.ContainsKey(key);
		}

		/// <summary>
		///    Returns <c>true</c> if the dictionary contains the value, and <c>false</c> otherwise.
		/// </summary>
		public virtual bool ContainsValue(object value)
		{
			// this is O(N) operation
			return table.ContainsValue(value);
		}

		/// <summary>
		///    Copies the dictionary to an <see cref="Array"/> starting at an index.
		/// </summary>
		public virtual void CopyTo(Array array, int arrayIndex)
		{
			int 
				i;

			DictionaryEntry 
				entry;

			if (array == null)
			{
				throw new Exception();
			}

			if (arrayIndex < 0)
			{
				throw new Exception();
			}

			if (array.Length - arrayIndex < Count)
			{
				throw new Exception();
			}

			for (i = 0; i < Count; i++)
			{
				entry = new DictionaryEntry(keys[i], table[keys[i]]);

				array.SetValue(entry, i + arrayIndex);
			}
		}

		/// <summary>
		///    Gets the item at the specified index in the dictionary.
		/// </summary>
		public virtual object GetValueAt(int index)
		{
			if (index < 0 || index >= size)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			return table[keys[index]];
		}

		/// <summary>
		///    Gets the key at the specified index in the dictionary.
		/// </summary>
		public virtual object GetKeyAt(int index)
		{
			if (index < 0 || index >= size)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			return keys[index];
		}

		/// <summary>
		///    Gets the keys in the dictionary.
		/// </summary>
		public virtual IList GetKeyList()
		{
			if (keyList == null)
			{
				keyList = new KeyCollection(this) ;
			}

			return keyList;
		}

		/// <summary>
		///    Gets the values in the dictionary.
		/// </summary>
		public virtual IList GetValueList()
		{
			if (valueList == null)
			{
				valueList = new ValueCollection(this);
			}
			else
			{
				valueList.Refresh();
			}

			return valueList;
		}

		/// <summary>
		///    Gets the index of a key in the dictionary.
		///    Returns -1 if the key is not found.
		/// </summary>
		public virtual int IndexOfKey(object key)
		{
			int
				position;

			if (key == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			position = System.Array.BinarySearch(keys, 0, size, key, comparer);

			if (position < 0)
			{
				return -1;
			}

			return position;
		}
		
		/// <summary>
		///    Gets the index of a value in the dictionary.
		///    Returns -1 if the value is not found.
		/// </summary>
		public virtual int IndexOfValue(object value)
		{
			System.Collections.IDictionaryEnumerator	
				enumerator;

			object 
				foundKey;

			foundKey = null;

			// this is O(N) operation
			
			enumerator = table.GetEnumerator();
			enumerator.Reset();

			while (enumerator.MoveNext())
			{
				if (object.Equals(enumerator.Value, value))
				{
					foundKey = enumerator.Key;
					break;
				}
			}

			if (foundKey == null)
			{
				return -1;
			}
			else
			{
				return Array.IndexOf(keys, foundKey, 0, size);
			}
		}

		/// <summary>
		///    Removes the entry at a specified index.
		/// </summary>
		public virtual void RemoveAt2(int index)
		{
			object 
				removedKey;

			if (index < 0 || index >= size)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}

			size--;

			removedKey = keys[index];

			if (index < size)
			{
				System.Array.Copy(keys, index + 1, keys, index, size - index);
			}

			keys[size] = null;

			table.Remove(removedKey);

			version++;
		}

		/// <summary>
		///    Removes the entry with the specified key.
		/// </summary>
		public virtual void Remove(object key)
		{
			int
				index;

			index = IndexOfKey(key);

			if (index >= 0)
			{
				RemoveAt2(index);
			}
		}

		/// <summary>
		///    Sets the entry at a specified index to a new value.
		/// </summary>
		public virtual void SetValueAt(int index, object value)
		{
			if (index < 0 || index >= size)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			table[keys[index]] = value;

			version++;
		}

		/// <summary>
		///    Returns an enumerator over the keys and values in the dictionary.
		///    The enumerator returns a <see cref="DictionaryEntry"/> containing the key and value.
		/// </summary>
		public virtual IDictionaryEnumerator GetEnumerator()
		{
			return new MapEnumerator(this, 0, size, 3);
		}

		/// <summary>
		///    Returns an enumerator over the entries in the dictionary.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new MapEnumerator(this, 0, size, 3);
		}

		#endregion

		/// <summary>
		///    Private functions managing the internal array.
		/// </summary>
		private void InsertAt(int index, object key, object value)
		{
			if (size == keys.Length)
			{
				EnsureCapacity(size + 1);
			}

			if (index < size)
			{
				System.Array.Copy(keys, index, keys, index + 1, size - index);
			}

			keys[index] = key;
			table[key] = value;

			size++;
			version++;
		}

		private void EnsureCapacity(int minimum)
		{
			int
				newCapacity;

			if(keys.Length == 0)
			{
				newCapacity = 16;
			}
			else
			{
				newCapacity = keys.Length * 2;
			}

			if(newCapacity < minimum)
			{
				newCapacity = minimum;
			}

			this.SetCapacity(newCapacity);
		}

		/// <summary>
		///    The key enumerator.
		/// </summary>
		[Serializable()]
		private class MapEnumerator: IDictionaryEnumerator, ICloneable
		{
			private SortedKeyMap map = null;

			private object currentKey = null;
			private object currentValue = null;

			private int position = 0;
			private int start = 0;
			private int end = 0;
			private int version = 0;

			private bool valid = false;

			private int mode = 0;

			internal MapEnumerator(SortedKeyMap owner, int index, int count, int enumerationMode)
			{
				map = owner;
				position = index;
				start = position;
				end = index + count;
				version = owner.version;
				mode = enumerationMode;
				valid = false;
			}
			
			public object Clone()
			{
				return MemberwiseClone();
			}

			public virtual object Key
			{
				get
				{
					if(version != map.version)
					{
						throw new InvalidOperationException();
					}

					if (valid)
					{
						return this.currentKey;
					}

					throw new InvalidOperationException();
				}
			}

			public virtual bool MoveNext()
			{
				if(version != map.version)
				{
					throw new InvalidOperationException();
				}
				
				if(position < end)
				{
					currentKey = map.keys [position];
					currentValue = map.table[currentKey];
					position++;
					valid = true;

					return true;
				}

				currentKey = null;
				currentValue = null;
				valid = false;

				return false;
			}

			public virtual DictionaryEntry Entry
			{
				get
				{
					if(version != map.version)
					{
						throw new InvalidOperationException();
					}
				
					if(valid)
					{
						return new DictionaryEntry(currentKey,currentValue);
					}
				
					throw new InvalidOperationException();
				}
			}

			public virtual object Current
			{
				get
				{
					if(valid)
					{
						if(mode == 2)
						{
							return currentValue;
						}
						else if (mode == 1)
						{
							return currentKey;
						}
					
						return new DictionaryEntry(currentKey,currentValue);
					}

					throw new InvalidOperationException();
				}
			}

			public virtual object Value
			{
				get
				{
					if(version != map.version)
					{
						throw new InvalidOperationException();
					}
				
					if (valid)
					{
						return currentValue;
					}

					throw new InvalidOperationException();
				}
			}

			public virtual void Reset()
			{
				if(version != map.version)
				{
					throw new InvalidOperationException();
				}
				position = start;
				valid = false;
				currentKey = null;
				currentValue = null;
			}
		}

		/// <summary>
		///    The key collection.
		/// </summary>
		[Serializable()]
		private class KeyCollection: IList
		{
			private SortedKeyMap map = null;

			internal KeyCollection(SortedKeyMap owner)
			{
				this.map = owner;
			}

			public virtual int Count
			{
				get
				{
					return map.size;
				}
			}

			public virtual bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public virtual bool IsFixedSize
			{
				get
				{
					return true;
				}
			}

			public virtual bool IsSynchronized
			{
				get
				{
					return map.IsSynchronized;
				}
			}

			public virtual object SyncRoot
			{
				get
				{
					return map.SyncRoot;
				}
			}

			public virtual int Add(object key)
			{ 
				throw new NotSupportedException();
			}

			public virtual void Clear()
			{
				throw new NotSupportedException();
			}

			public virtual bool Contains(object key)
			{ 
				return map.Contains(key);
			}

			public virtual void CopyTo(Array array, int arrayIndex)
			{ 
				if (array == null || array.Rank != 1)
				{
					throw new Exception();
				}

				Array.Copy(map.keys,0,array,arrayIndex,map.Count);
			}

			public virtual void Insert(int index, object value)
			{
				throw new NotSupportedException();
			}

			public virtual new object this[int index] {
				get { return map.GetKeyAt(index); }
				set
				{
					throw new NotSupportedException();
				}
			}

			public virtual IEnumerator GetEnumerator()
			{
				return new SortedKeyMap.MapEnumerator(map, 0, map.Count, 1);
			}

			public virtual int IndexOf(object key)
			{ 
				int
					position;

				if(key == null)
				{
					return -1;
				}

				position = Array.BinarySearch(map.keys,0,Count,key,map.comparer);

				if (position >= 0)
				{
					return position;
				}
			
				return -1;
			}

			public virtual void Remove(object key)
			{
				throw new NotSupportedException();
			}

			public virtual void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		///    The value collection.
		/// </summary>
		[Serializable()]
		private class ValueCollection: IList
		{
			private SortedKeyMap map = null;

			private Array values = null;

			internal ValueCollection(SortedKeyMap owner)
			{
				this.map = owner;
				this.Refresh() ;
			}

			public virtual void Refresh()
			{
				int
					count;

				object[] 
					sortedKeys;

				count = map.Count;

				values = new object[count];
				map.table.Values.CopyTo(values, 0);

				sortedKeys = new object[count];
				map.table.Keys.CopyTo(sortedKeys, 0);
				Array.Sort(sortedKeys, values, map.comparer);
			}

			public virtual int Count
			{
				get
				{
					return map.size;
				}
			}

			public virtual bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public virtual bool IsFixedSize
			{
				get
				{
					return true;
				}
			}

			public virtual bool IsSynchronized
			{
				get
				{
					return map.IsSynchronized;
				}
			}

			public virtual object SyncRoot
			{
				get
				{
					return map.SyncRoot;
				}
			}

			public virtual int Add(object key)
			{ 
				throw new NotSupportedException();
			}

			public virtual void Clear()
			{
				throw new NotSupportedException();
			}

			public virtual bool Contains(object value)
			{ 
				return map.ContainsValue(value);
			}

			public virtual void CopyTo(Array array, int arrayIndex)
			{ 
				if (array == null || array.Rank != 1)
				{
					throw new Exception();
				}
				Array.Copy(this.values,0,array,arrayIndex,map.Count);
			}

			public virtual void Insert(int index, object value)
			{
				throw new NotSupportedException();
			}

			public virtual new object this[int index] 
			{
				get 
				{ 
					return map.GetValueAt(index);
				}
				set 
				{
					map.SetValueAt(index,value);
				}
			}

			public virtual IEnumerator GetEnumerator()
			{
				return new SortedKeyMap.MapEnumerator(map, 0, map.Count, 2);
			}

			public virtual int IndexOf(object value)
			{ 
				return Array.IndexOf(values,value,0,map.Count);
			}

			public virtual void Remove(object value)
			{
				throw new NotSupportedException();
			}

			public virtual void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}
	}
}
