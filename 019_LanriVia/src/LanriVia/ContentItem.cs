namespace LanriVia
{
	/// <summary>A page of a page collection, as its enumerator hands it out</summary>
	internal interface ContentItem
	{
	}
}
