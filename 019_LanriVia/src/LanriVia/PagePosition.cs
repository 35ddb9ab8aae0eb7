namespace LanriVia
{
	/// <summary>Reading order of the document</summary>
	internal enum PagePosition
	{
		Default,
		LeftToRight,
		RightToLeft,
		Alternate
	}
}
