namespace LanriVia
{
	/// <summary>Corner or side a repeated canvas is anchored to</summary>
	internal enum PlacementAnchor
	{
		None,
		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		Center,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}
