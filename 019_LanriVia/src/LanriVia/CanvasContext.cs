namespace LanriVia
{
	internal interface CanvasContext
	{
	}
}
