using System;
using System.Drawing;

namespace LanriVia
{
	/// <summary>One image tile of a rendered HTML page, as the renderer process returns it, with the readers of its drawing records</summary>
	internal class RenderedImage : IDisposable
	{
		private Image image;
		private int width;
		private int height;
		private ReaderSequence readers;

		public RenderedImage(Image image, int width, int height, ReaderSequence readers)
		{
			this.image = image;
			this.width = width;
			this.height = height;
			this.readers = readers;
		}

		public Image GetImage()
		{
			return this.image;
		}

		public int GetWidth()
		{
			return this.width;
		}

		public int GetHeight()
		{
			return this.height;
		}

		public ReaderSequence GetReaders()
		{
			return this.readers;
		}

		public void Dispose()
		{
			if (this.image != null)
			{
				this.image.Dispose();
				this.image = null;
			}
		}
	}
}
