namespace LanriVia
{
	internal class CollectionEnumerator2 : CollectionEnumerator
	{
		public CollectionEnumerator2(ImageCollection collection)
			: base(collection)
		{
		}
	}
}
