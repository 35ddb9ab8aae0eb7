using System.Collections;


namespace LanriVia
{
	internal class ImageItemEnumerator : IElementEnumerator, IItemEnumerator, IEnumerator
	{			
		public IElementKey CurrentImage()
		{
			return (IElementKey) ((IEnumerator)this).Current;
		}
		public ImageItemEnumerator (CollectionSource A_0) : base(A_0)
		{
		}
	}
}
