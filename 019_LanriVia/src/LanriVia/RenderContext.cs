namespace LanriVia
{
	internal abstract class RenderContext
	{
	}
}
