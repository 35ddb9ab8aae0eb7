namespace LanriVia
{
	/// <summary>
	/// Runs over the pages of a document; ItemEnumerator2 implements it.
	/// </summary>
	internal interface ContentEnumerator
	{
		bool MoveNext();

		ContentItem CurrentItem();
	}
}
