namespace LanriVia
{
	/// <summary>Page mode after leaving full screen; the member name is written as the PDF name</summary>
	internal enum FullScreenExitAction
	{
		UseNone,
		UseOutlines,
		UseThumbs,
		UseOC
	}
}
