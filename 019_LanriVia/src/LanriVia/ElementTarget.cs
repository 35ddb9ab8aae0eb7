namespace LanriVia
{
	/// <summary>Key length of the standard security handler</summary>
	internal enum ElementTarget
	{
		Key40Bit,
		Key128Bit
	}
}
