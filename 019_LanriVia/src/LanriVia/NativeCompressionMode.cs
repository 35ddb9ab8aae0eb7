namespace LanriVia
{
	/// <summary>Compression of the content streams.</summary>
	internal enum NativeCompressionMode
	{
		None,
		Default,
		Normal,
		Best
	}
}
