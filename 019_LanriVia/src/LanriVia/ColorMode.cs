namespace LanriVia
{
	/// <summary>PDF standard a document is written to, and the colour and visibility modes that go with it</summary>
	internal enum ColorMode
	{
		Pdf,
		PdfA,
		PdfX,
		Rgb,
		Cmyk,
		Gray,
		Grayscale,
		Hidden,
		Visible,
		Repeat
	}
}
