namespace LanriVia
{
	/// <summary>Called when a page of a merged document has been processed.</summary>
	internal delegate void SignatureField(object sender, PageSlot slot);
}
