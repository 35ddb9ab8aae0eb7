namespace LanriVia
{
	/// <summary>
	/// The pages of a document; PageCollection implements it.
	/// </summary>
	internal interface ItemSource
	{
		int Count { get; }

		CanvasContext this[int pindex] { get; set; }

		IPdfElement GetItem(int index);

		int IndexOf(CanvasContext page);

		int Add(CanvasContext page);

		void Remove(CanvasContext page);
	}
}
