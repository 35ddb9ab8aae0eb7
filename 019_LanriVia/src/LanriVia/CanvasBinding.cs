using System;

namespace LanriVia
{
	internal class CanvasBinding
	{
		private ISourceProvider canvas = null;

		private ElementWalker walker = null;

		public CanvasBinding(ElementWalker walker)
		{
			this.walker = walker;
		}

		public ISourceProvider GetCanvas()
		{
			return canvas;
		}

		public void SetCanvas(ISourceProvider value)
		{
			canvas = value;
			if (walker != null)
			{
				if (walker.Converter() != null)
				{
					walker.Converter().AddPageObject(walker.Content());
				}
			}
		}
	}
}
