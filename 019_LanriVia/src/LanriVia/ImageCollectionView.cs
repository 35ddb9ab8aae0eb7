using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	[DefaultMember("Item")]
	internal class ImageCollectionView : RepeatingCanvasCollection
	{
		[SpecialName]
		public TextValue ElementAt(int index)
		{
			return (TextValue)GetItem(index);
		}

		public ImageCollectionView(ICollection items)
			: base(items)
		{
		}
	}
}
