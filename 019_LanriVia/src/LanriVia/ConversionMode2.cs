namespace LanriVia
{
	/// <summary>What the HTML renderer process produces for a ConversionRequest2</summary>
	internal enum ConversionMode2
	{
		Document,
		Image,
		Svg
	}
}
