namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
	}
}
