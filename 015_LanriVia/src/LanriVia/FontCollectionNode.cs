/*
 * Passes its ElementContext to CollectionEnumerator and adds no behavior of its own.
 */
namespace LanriVia
{
	internal class FontCollectionNode : CollectionEnumerator
	{
		public FontCollectionNode(ElementContext A_0) : base(A_0)
		{
		}
	}
}
