using System;
using System.Collections;

namespace LanriVia
{
	internal class LayoutNodeCollection
	{
		public void Add(LayoutNode node)
		{
			this.items.Add(node);
		}

		public LayoutNode[] ToArray()
		{
			LayoutNode[] array = new LayoutNode[this.items.Count];
			this.items.CopyTo(array);
			return array;
		}

		private ArrayList items = new ArrayList();
	}
}
