namespace LanriVia
{
	/// <summary>A group of canvas elements laid out together (the start, end and step groups of a repeated canvas)</summary>
	internal interface ElementGroup
	{
	}
}
