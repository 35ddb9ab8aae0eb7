using System;
using System.Collections;


namespace LanriVia
{
	[Serializable()]
	[System.Reflection.DefaultMember("Item")]
	internal class TypedImageCollection : IElementSource
	{
		public ContentTemplate GetItem(int A_0)
		{
			return (ContentTemplate)(object)this.ᜑ(A_0);
		}

		public TypedImageCollection (ICollection A_0) : base(A_0)
		{
		}
	}//end of  TypedImageCollection : IElementSource
}//end of namespace LanriVia
