namespace LanriVia
{
	/// <summary>
	/// Unit of a length: points (1/72 inch), pixels at 96 dpi, pixels at the screen resolution; Default and Auto measure in points.
	/// </summary>
	internal enum DpiSettings
	{
		Point,
		Pixel,
		Screen,
		Default,
		Auto
	}
}
