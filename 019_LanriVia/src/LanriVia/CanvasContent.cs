namespace LanriVia
{
	internal interface CanvasContent
	{
	}
}
