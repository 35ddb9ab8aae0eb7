namespace LanriVia
{
	/// <summary>Where a page break mark of the rendered HTML stands: before or after the element</summary>
	internal enum Side
	{
		Top,
		Bottom
	}
}
