namespace LanriVia
{
	/// <summary>Unit a measured image size is given in.</summary>
	internal enum ImageUnit
	{
		Point,
		Pixel,
		Inch
	}
}
