namespace LanriVia
{
	/// <summary>Whether the document still has canvases waiting to be written.</summary>
	internal enum NativeFlags
	{
		None,
		Default,
		Busy
	}
}
