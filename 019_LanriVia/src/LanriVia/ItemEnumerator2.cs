/*
 * Walks a PageCollection through the base enumerator, handing back each current element typed as
 * ContentItem.
 */
using System.Collections;

namespace LanriVia
{
	internal class ItemEnumerator2 : CollectionEnumerator, ContentEnumerator, IEnumerator
    {
        public ContentItem CurrentItem()
        {
            // Throws InvalidCastException when a non-null current element is not a ContentItem.
            return (ContentItem)((IEnumerator)this).Current;
        }

        public ItemEnumerator2(PageCollection pages) : base(pages)
        {
        }
	}
}
