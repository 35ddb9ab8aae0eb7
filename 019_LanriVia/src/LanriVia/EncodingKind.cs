namespace LanriVia
{
	/// <summary>Kind of text encoder a page creates.</summary>
	internal enum EncodingKind
	{
		Default,
		Layer
	}
}
