namespace LanriVia
{
	/// <summary>
	/// An item of the outline tree; ElementBlock implements it.
	/// </summary>
	internal interface EnumeratedItem
	{
		/// <summary>The list of the child items.</summary>
		CanvasContainer Content();
	}
}
