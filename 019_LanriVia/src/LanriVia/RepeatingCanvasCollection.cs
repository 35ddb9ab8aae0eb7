using System;
using System.Collections;
using System.Reflection;
using DradaVexPdf;

namespace LanriVia
{
    [Serializable]
    [DefaultMember("Item")]
    internal class RepeatingCanvasCollection : CollectionBase, ICollection, IEnumerable
    {
        public IPdfElement GetItem(int index)
        {
            return (IPdfElement)base.List[index];
        }

        public void SetItem(int index, IPdfElement element)
        {
            base.List[index] = element;
        }

        public virtual void Add2(IPdfElement element)
        {
            if (element == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            base.List.Add(element);
        }

        public virtual void Insert(int index, IPdfElement element)
        {
            base.List.Insert(index, element);
        }

        public virtual bool Remove(IPdfElement element)
        {
            bool flag = Contains(element);
            if (flag)
            {
                base.List.Remove(element);
            }
            return flag;
        }

        public virtual new void RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        public virtual new void Clear()
        {
            base.Clear();
        }

        public bool Contains(IPdfElement element)
        {
            if (element == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            return base.List.Contains(element);
        }

        public int IndexOf(IPdfElement element)
        {
            if (element == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            return base.InnerList.IndexOf(element);
        }

        public new CollectionEnumerator GetEnumerator()
        {
            return new CollectionEnumerator(this);
        }

        public virtual new int Count => base.Count;

        public RepeatingCanvasCollection()
        {
        }

        public RepeatingCanvasCollection(ICollection elements)
        {
            AddRange(elements);
        }

        private void AddRange(ICollection elements)
        {
            IEnumerator enumerator = elements.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Add2(enumerator.Current as IPdfElement);
            }
        }
    }
}
