namespace LanriVia
{
	/// <summary>Edge a repeated canvas is docked to</summary>
	internal enum LayoutMode
	{
		None,
		Left,
		Top,
		Right,
		Bottom,
		Fill,
		Header,
		Footer
	}
}
