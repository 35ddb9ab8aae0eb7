namespace LanriVia
{
	/// <summary>Mode the document was created in.</summary>
	internal enum Alignment3
	{
		Normal,
		Hidden,
		Visible,
		ConvertPagesToImages
	}
}
