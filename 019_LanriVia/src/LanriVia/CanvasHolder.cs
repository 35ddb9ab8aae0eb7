namespace LanriVia
{
	internal class CanvasHolder
	{
		private ISourceProvider canvas = null;

		public ISourceProvider GetCanvas()
		{
			return canvas;
		}

		public void SetCanvas(ISourceProvider value)
		{
			canvas = value;
		}
	}
}
