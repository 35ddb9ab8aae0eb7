namespace LanriVia
{
	/// <summary>Called when the content of a canvas changes.</summary>
	internal delegate void PageEventHandler(object sender, ArgumentSet arguments);
}
