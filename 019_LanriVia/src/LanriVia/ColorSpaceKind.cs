namespace LanriVia
{
	/// <summary>Colour space of the colours a document writes</summary>
	internal enum ColorSpaceKind
	{
		Rgb,
		Cmyk,
		Gray,
		DeviceGray = Gray
	}
}
