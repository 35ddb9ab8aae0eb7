namespace LanriVia
{
	/// <summary>
	/// Opacity and blend mode of the graphics state, written as an extended graphics state; ScalingOptions implements it.
	/// </summary>
	internal interface PdfOpacity
	{
	}
}
