namespace LanriVia
{
	/// <summary>Tiling type of a pattern.</summary>
	internal enum AnchorMode
	{
		None,
		Default
	}
}
