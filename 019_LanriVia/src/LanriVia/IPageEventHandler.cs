namespace LanriVia
{
	/// <summary>
	/// The page tree root of a document; RepeatingCanvasPageEvent2 implements it.
	/// </summary>
	internal interface IPageEventHandler
	{
		int GetPageCount();
	}
}
