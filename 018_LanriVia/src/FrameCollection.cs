using System;
using System.Collections;

namespace LanriVia
{
	internal class FrameCollection
	{
		public void Add(Frame frame)
		{
			this.items.Add(frame);
		}

		public Frame[] ToArray()
		{
			Frame[] array = new Frame[this.items.Count];
			this.items.CopyTo(array);
			return array;
		}

		private ArrayList items = new ArrayList();
	}
}
