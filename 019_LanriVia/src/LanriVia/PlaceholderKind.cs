namespace LanriVia
{
	/// <summary>Kind of a text drawing call kept for a placeholder</summary>
	internal enum PlaceholderKind
	{
		TextInRectangle,
		Text = TextInRectangle,
		TextAtPoint
	}
}
