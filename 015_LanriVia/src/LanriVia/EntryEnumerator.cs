using System.Collections;

namespace LanriVia
{

internal class EntryEnumerator : EnumeratorBase, IEntryEnumerator, IEnumerator
{
    public CacheEntry CurrentEntry => (CacheEntry)((IEnumerator)this).Current;

    public EntryEnumerator(EntryCollection collection) : base(collection) { }
}
}
