namespace LanriVia
{
	/// <summary>Kind of a stream codec; None (Plain) is no codec</summary>
	internal enum DecoderStatus
	{
		None,
		Plain = None,
		Flate,
		Compressed = Flate,
		Ready
	}
}
