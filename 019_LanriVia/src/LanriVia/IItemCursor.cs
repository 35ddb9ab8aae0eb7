namespace LanriVia
{
	/// <summary>Cursor over the blocks of a page list</summary>
	internal interface IItemCursor
	{
		bool MoveNext();

		EnumeratedItem Current();
	}
}
