namespace LanriVia
{
	/// <summary>Called when the document writes a page context.</summary>
	internal delegate void CryptFilter(object sender, PageContextEventArgs args);
}
