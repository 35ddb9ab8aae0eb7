namespace LanriVia
{
	/// <summary>Called when the document is written, before its pages are closed.</summary>
	internal delegate void LinkCollection(object sender, PageEventArgs args);
}
