using System;
using System.Collections;
using DradaVexPdf;

namespace LanriVia
{

internal class EntryCollection : EntryCollectionBase, IEntryList, ICollection, IEnumerable, IList
{
    private Hashtable indexCache = new Hashtable();

    private ElementList elementList;

    internal ElementList State
    {
        get
        {
            ElementList list = elementList;
            if (list == null)
            {
                list = new ElementList();
                elementList = list;
            }
            return list;
        }
    }

    public CacheEntry this[string id]
    {
        get
        {
            if (id == null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14)); }
            if (id == string.Empty) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14)); }
            object cached = indexCache[id];
            if (cached != null)
            {
                return this[(int)cached];
            }
            for (int index = 0; index < Count; index++)
            {
                CacheEntry entry = this[index];
                if (entry.ty() == id)
                {
                    indexCache[id] = index;
                    return entry;
                }
            }
            return null;
        }
    }

    public CacheEntry this[int index]
    {
        get
        {
            return this.ᜑ(index) as CacheEntry;
        }
    }

    public CacheEntry[] FindAll(string id)
    {
        if (id == null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 16)); }
        if (id == string.Empty) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 16)); }
        ArrayList aL = new ArrayList();
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            CacheEntry items = this[i];
            if (items.ty() == id)
            {
                aL.Add(items);
            }
        }
        return aL.ToArray(typeof(CacheEntry)) as CacheEntry[];
    }

    public void SetAll(string id, object value)
    {
        if (id == null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 9)); }
        if (id == string.Empty) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 9)); }
        if (value == null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 9)); }
        CacheEntry[] aa = FindAll(id);
        for (int i = 0; i < aa.Length; i++)
        {
            aa[i].ub(value);
        }
    }

    public IEntryEnumerator GetEnumerator()
    {
        return new EntryEnumerator(this);
    }

    public void Append(CacheEntry entry)
    {
        if (entry is null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14)); }
        ContainerEntry items = entry as ContainerEntry;
        if (items != null)
        {
            items.ᧂ(this.ᜑ());
        }
        base.bal(entry as IElement);
        ArrayElement pl = new ArrayElement(entry as IElement);
        State.AddItem(pl);
    }

    public void Insert(CacheEntry entry)
    {
        if (entry is null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5)); }
        if (entry.ty() == null || entry.ty().Length == 0)
        {
            (entry as ContainerEntry).ᜰ(this.ᜑ());
        }
        base.baj(entry as IElement);
        State.AddItem(new ArrayElement(entry as IElement));
    }

    internal void Register(ElementRenderer renderer)
    {
        if (renderer is null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4)); }
        InnerList.Add(renderer);
        State.AddItem(new ArrayElement(renderer));
    }

    public void AddRange(CacheEntry[] entries)
    {
        if (entries is null) { throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 12)); }
        for (int pan = 0; pan < entries.Length; pan++)
        {
            Insert(entries[pan]);
        }
    }

    void IList.Clear()
    {
        Clear();
    }

    void IList.RemoveAt(int index)
    {
        RemoveAt(index);
    }

    public EntryCollection(PdfCanvas canvas) : base(canvas) { }
}
}
