namespace LanriVia
{
	/// <summary>Called when the document starts being written.</summary>
	internal delegate void PageWriteDelegate(object sender, PageEventArgs args);
}
