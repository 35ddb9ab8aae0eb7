using System.Collections;
using System.Runtime.CompilerServices;
using DradaVexPdf;

namespace LanriVia
{
	internal class ItemEnumerator : CollectionEnumerator, IItemCursor, IEnumerator
	{
		[SpecialName]
		public EnumeratedItem Current()
		{
			return (EnumeratedItem)CurrentCanvas();
		}

		public ItemEnumerator(PageList pages)
			: base(pages)
		{
		}
	}
}
