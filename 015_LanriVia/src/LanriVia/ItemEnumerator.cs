using System.Collections;

namespace LanriVia
{

internal class ItemEnumerator : EnumeratorBase, IItemEnumerator, IEnumerator
{
    public CanvasStyle CurrentItem => (BoxFormat)((IEnumerator)this).Current;

    public ItemEnumerator(ItemSource source) : base(source) { }
}
}
