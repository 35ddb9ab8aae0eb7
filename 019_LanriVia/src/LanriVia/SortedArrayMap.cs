namespace LanriVia
{
    using System;
    using System.Collections;
    using DradaVexPdf;
    [Serializable]
    internal class SortedArrayMap : IDictionary, ICollection, IEnumerable, ICloneable
    {
        private object[] keys;
        private Hashtable hashtable;
        private int size;
        private int version;
        private IComparer comparer;
        private KeyCollection keyList;
        private ValueCollection valueList;
        public virtual void SetCapacity(int capacity)
        {
            if (capacity == this.keys.Length)
            {
                return;
            }
            if (capacity < this.size)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            if (capacity > 0)
            {
                object[] destinationArray = new object[capacity];
                if (this.size > 0)
                {
                    Array.Copy(this.keys, 0, destinationArray, 0, this.size);
                }
                this.keys = destinationArray;
            }
            else
            {
                this.keys = new object[16];
            }
        }
        public virtual int Count
        {
            get
            {
                return this.size;
            }
        }
        public virtual ICollection Keys
        {
            get
            {
                return this.GetKeyCollection();
            }
        }
        public virtual ICollection Values
        {
            get
            {
                return this.GetValueCollection();
            }
        }
        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsSynchronized
        {
            get
            {
                return false;
            }
        }
        public virtual object SyncRoot
        {
            get
            {
                return this;
            }
        }
        public virtual object this[object key]
        {
            get
            {
                return this.hashtable[key];
            }
            set
            {
                if (key == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                if (this.hashtable.ContainsKey(key))
                {
                    this.hashtable[key] = value;
                }
                else
                {
                    this.Add(key, value);
                }
                this.version++;
            }
        }
        public SortedArrayMap(int capacity)
        {
            if (capacity < 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            this.keys = new object[capacity];
            this.hashtable = new Hashtable(capacity);
            this.comparer = Comparer.Default;
        }
        public virtual void Add(object key, object value)
        {
            if (key == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            if (this.hashtable.ContainsKey(key))
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            int index = Array.BinarySearch(this.keys, 0, size, key, this.comparer);
            this.Insert(~index, key, value);
        }
        public virtual void Clear()
        {
            this.version++;
            this.size = 0;
            this.keys = new object[16];
            this.hashtable = new Hashtable(16);
        }
        public virtual object Clone()
        {
            SortedArrayMap sortedList = new SortedArrayMap(size);
            Array.Copy(this.keys, 0, sortedList.keys, 0, size);
            sortedList.hashtable = new Hashtable(this.hashtable);
            sortedList.size = size;
            sortedList.version = this.version;
            sortedList.comparer = this.comparer;
            return sortedList;
        }
        public virtual bool Contains(object key)
        {
            return this.hashtable.ContainsKey(key);
        }
        public virtual bool ContainsValue(object value)
        {
            return this.hashtable.ContainsValue(value);
        }
        public virtual void CopyTo(Array array, int arrayIndex)
        {
            if (array == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (array.Rank != 1)
            {
                throw new Exception();
            }
            if (arrayIndex < 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (array.Length - arrayIndex < this.Count)
            {
                throw new Exception();
            }
            for (int i = 0; i < this.Count; i++)
            {
                DictionaryEntry entry = new DictionaryEntry(this.keys[i], this.hashtable[this.keys[i]]);
                array.SetValue(entry, i + arrayIndex);
            }
        }
        public virtual object GetValueAt(int index)
        {
            if (index < 0 || index >= size)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            return this.hashtable[this.keys[index]];
        }
        public virtual object GetKeyAt(int index)
        {
            if (index < 0 || index >= size)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            return this.keys[index];
        }
        public virtual IList GetKeyCollection()
        {
            if (keyList == null)
            {
                keyList = new KeyCollection(this);
            }
            return keyList;
        }
        public virtual IList GetValueCollection()
        {
            if (valueList == null)
            {
                valueList = new ValueCollection(this);
            }
            else
            {
                valueList.Snapshot();
            }
            return valueList;
        }
        public virtual int IndexOfKey(object key)
        {
            if (key == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            int num = Array.BinarySearch(this.keys, 0, size, key, this.comparer);
            if (num >= 0)
            {
                return num;
            }
            return -1;
        }
        public virtual int IndexOfValue(object value)
        {
            object foundKey = null;
            IDictionaryEnumerator enumerator = this.hashtable.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                if (object.Equals(enumerator.Value, value))
                {
                    foundKey = enumerator.Key;
                    break;
                }
            }
            if (foundKey != null)
            {
                return Array.IndexOf<object>(keys, foundKey, 0, size);
            }
            return -1;
        }
        public virtual void RemoveAtIndex(int index)
        {
            if (index < 0 || index >= size)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            size--;
            object key = this.keys[index];
            if (index < size)
            {
                Array.Copy(this.keys, index + 1, this.keys, index, size - index);
            }
            this.keys[size] = null;
            this.hashtable.Remove(key);
            this.version++;
        }
        public virtual void Remove(object key)
        {
            int num = this.IndexOfKey(key);
            if (num >= 0)
            {
                this.RemoveAtIndex(num);
            }
        }
        public virtual void SetValueAt(int index, object value)
        {
            if (index < 0 || index >= size)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            this.hashtable[this.keys[index]] = value;
            this.version++;
        }
        public virtual IDictionaryEnumerator GetEnumerator()
        {
            return new SortedArrayMap.SortedArrayEnumerator(this, 0, size, 3);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new SortedArrayMap.SortedArrayEnumerator(this, 0, size, 3);
        }
        private void Insert(int index, object key, object value)
        {
            if (size == keys.Length)
            {
                this.EnsureCapacity(size + 1);
            }
            if (index < size)
            {
                Array.Copy(this.keys, index, this.keys, index + 1, size - index);
            }
            this.keys[index] = key;
            this.hashtable[key] = value;
            size++;
            this.version++;
        }
        private void EnsureCapacity(int min)
        {
            int num = this.keys.Length;
            int num2 = num * 2;
            if (num == 0)
            {
                num2 = 16;
            }
            if (num2 < min)
            {
                num2 = min;
            }
            this.SetCapacity(num2);
        }
        [Serializable]
        private class SortedArrayEnumerator : IDictionaryEnumerator, IEnumerator, ICloneable
        {
            private SortedArrayMap sortedList;
            private object key;
            private object value;
            private int index;
            private int startIndex;
            private int endIndex;
            private int version;
            private bool current;
            private int getObjectRetType;
            internal SortedArrayEnumerator(SortedArrayMap list, int start, int count, int retType)
            {
                sortedList = list;
                this.index = start;
                this.startIndex = start;
                this.endIndex = start + count;
                this.version = list.version;
                this.getObjectRetType = retType;
                this.current = false;
            }
            public object Clone()
            {
                return MemberwiseClone();
            }
            public virtual object Key
            {
                get
                {
                    if (version != sortedList.version)
                    {
                        throw new InvalidOperationException();
                    }
                    if (!current)
                    {
                        throw new InvalidOperationException();
                    }
                    return key;
                }
            }
            public virtual bool MoveNext()
            {
                if (version != sortedList.version)
                {
                    throw new InvalidOperationException();
                }
                if (index < endIndex)
                {
                    key = sortedList.keys[index];
                    value = sortedList.hashtable[key];
                    index++;
                    current = true;
                    return true;
                }
                key = null;
                value = null;
                current = false;
                return false;
            }
            public virtual DictionaryEntry Entry
            {
                get
                {
                    if (version != sortedList.version)
                    {
                        throw new InvalidOperationException();
                    }
                    if (!current)
                    {
                        throw new InvalidOperationException();
                    }
                    return new DictionaryEntry(key, value);
                }
            }
            public virtual object Current
            {
                get
                {
                    if (!current)
                    {
                        throw new InvalidOperationException();
                    }
                    if (getObjectRetType == 1)
                    {
                        return key;
                    }
                    if (getObjectRetType != 2)
                    {
                        return new DictionaryEntry(key, value);
                    }
                    return value;
                }
            }
            public virtual object Value
            {
                get
                {
                    if (version != sortedList.version)
                    {
                        throw new InvalidOperationException();
                    }
                    if (!current)
                    {
                        throw new InvalidOperationException();
                    }
                    return value;
                }
            }
            public virtual void Reset()
            {
                if (version != sortedList.version)
                {
                    throw new InvalidOperationException();
                }
                index = startIndex;
                current = false;
                key = null;
                value = null;
            }
        }
        [Serializable]
        private class KeyCollection : IList, ICollection, IEnumerable
        {
            private SortedArrayMap sortedList;
            internal KeyCollection(SortedArrayMap list)
            {
                sortedList = list;
            }
            public virtual int Count
            {
                get
                {
                    return sortedList.size;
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
                    return sortedList.IsSynchronized;
                }
            }
            public virtual object SyncRoot
            {
                get
                {
                    return sortedList.SyncRoot;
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
                return sortedList.Contains(key);
            }
            public virtual void CopyTo(Array array, int arrayIndex)
            {
                if (array != null && array.Rank != 1)
                {
                    throw new Exception();
                }
                Array.Copy(sortedList.keys, 0, array, arrayIndex, sortedList.Count);
            }
            public virtual void Insert(int index, object value)
            {
                throw new NotSupportedException();
            }
            public virtual object this[int index]
            {
                get
                {
                    return sortedList.GetKeyAt(index);
                }
                set
                {
                    throw new NotSupportedException();
                }
            }
            public virtual IEnumerator GetEnumerator()
            {
                return new SortedArrayMap.SortedArrayEnumerator(sortedList, 0, sortedList.Count, 1);
            }
            public virtual int IndexOf(object key)
            {
                if (key == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
                }
                int num = Array.BinarySearch(sortedList.keys, 0, sortedList.Count, key, sortedList.comparer);
                if (num >= 0)
                {
                    return num;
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
        [Serializable]
        private class ValueCollection : IList, ICollection, IEnumerable
        {
            private SortedArrayMap sortedList;
            private Array values;
            internal ValueCollection(SortedArrayMap list)
            {
                sortedList = list;
                Snapshot();
            }
            public virtual void Snapshot()
            {
                int num = sortedList.Count;
                values = new object[num];
                sortedList.hashtable.Values.CopyTo(values, 0);
                object[] array = new object[num];
                sortedList.hashtable.Keys.CopyTo(array, 0);
                Array.Sort(array, values, sortedList.comparer);
            }
            public virtual int Count
            {
                get
                {
                    return sortedList.size;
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
                    return sortedList.IsSynchronized;
                }
            }
            public virtual object SyncRoot
            {
                get
                {
                    return sortedList.SyncRoot;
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
                return sortedList.ContainsValue(value);
            }
            public virtual void CopyTo(Array array, int arrayIndex)
            {
                if (array != null && array.Rank != 1)
                {
                    throw new Exception();
                }
                Array.Copy(values, 0, array, arrayIndex, sortedList.Count);
            }
            public virtual void Insert(int index, object value)
            {
                throw new NotSupportedException();
            }
            public virtual object this[int index]
            {
                get
                {
                    return sortedList.GetValueAt(index);
                }
                set
                {
                    sortedList.SetValueAt(index, value);
                }
            }
            public virtual IEnumerator GetEnumerator()
            {
                return new SortedArrayMap.SortedArrayEnumerator(sortedList, 0, sortedList.Count, 2);
            }
            public virtual int IndexOf(object value)
            {
                return Array.IndexOf(values, value, 0, sortedList.Count);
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
