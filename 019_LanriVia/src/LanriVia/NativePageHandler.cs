namespace LanriVia
{
	/// <summary>Called when a page is added to the document.</summary>
	internal delegate void NativePageHandler(ObjectReference pageRef);
}
